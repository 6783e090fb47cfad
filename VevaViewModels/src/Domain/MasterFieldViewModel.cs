using System;
using System.Collections.Generic;
using System.Windows;
using MileDex.DalbelixMath;
using VevaCore;
using VevaInterfaces;
using VevaInterfaces.Services;
using VevaViewModels.Base;

namespace VevaViewModels.Domain
{
    /// <summary>
    /// A field on the map: its outline in project coordinates, rotated about the field's location.
    /// </summary>
    public class MasterFieldViewModel : ExtensibleViewModel
    {
        private Polygon _contour;

        public MasterFieldViewModel(IMapService mapService, ProjectViewModel projectViewModel, FieldModel fieldModel,
            string fieldName, IList<Point> contour)
            : base(mapService)
        {
            ProjectViewModel = projectViewModel;
            FieldModel = fieldModel;
            FieldName = fieldName;
            _contour = new Polygon(contour);
        }

        public ProjectViewModel ProjectViewModel { get; }

        public FieldModel FieldModel { get; }

        public string FieldName { get; }

        public IPolygon Contour => _contour;

        public override Point Location
        {
            get => FieldModel.LocationInProject;
            set
            {
                _contour.Translate(value - FieldModel.LocationInProject);
                FieldModel.LocationInProject = value;
                RaisePropertyChanged(nameof(Location), nameof(Contour));
            }
        }

        /// <summary>
        /// Turning the field turns its outline about the field's location by the change of angle.
        /// </summary>
        public override double Angle
        {
            get => base.Angle;
            set
            {
                var delta = value - base.Angle;
                if (delta == 0) return;
                _contour.Rotate(FieldModel.LocationInProject, delta);
                base.Angle = value;
                RaisePropertyChanged(nameof(Contour));
            }
        }

        /// <summary>
        /// The field's adorners are placed about the centre of its outline.
        /// </summary>
        public override Rect GetOutputRectangle(double rotation, double zoomFactor, Func<Point, Point> projectToViewport)
        {
            return GetOutputRectangle(projectToViewport(Contour.GetCenterPoint()), rotation, zoomFactor, projectToViewport);
        }

        public void ModifyContour(int pointIndex, Point projectPoint)
        {
            _contour[pointIndex] = projectPoint;
            RaisePropertyChanged(nameof(Contour));
        }

        public void ModifyContour(Point[] corners)
        {
            _contour = new Polygon(corners);
            RaisePropertyChanged(nameof(Contour));
        }

        public void InsertPointAt(int pointIndex, Point projectPoint)
        {
            _contour.Insert(pointIndex, projectPoint);
            RaisePropertyChanged(nameof(Contour));
        }

        public void RemovePointAt(int pointIndex)
        {
            _contour.RemoveAt(pointIndex);
            RaisePropertyChanged(nameof(Contour));
        }
    }
}
