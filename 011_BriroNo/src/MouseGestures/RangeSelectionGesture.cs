/*
 * Selects map elements by clicking or by dragging a box. While dragging, the selection frame
 * adorner is stretched between the start point and the cursor. On mouse up, a drag hit-tests the
 * box and filters the hits, and may ask the user to pick a type or show a zoom menu. A click
 * hit-tests one point instead. The result replaces the selection and the gesture stops, which also
 * switches the toolbox back to the pointer tool.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BriroNo.Adorners;
using VevaInterfaces;
using VevaInterfaces.Services;
using VevaInterfaces.VevaTypes;
using MileDex;
using VevaViewModels.Domain;

namespace BriroNo.MouseGestures
{
    public sealed class RangeSelectionGesture : DragMouseGesture
    {
        private SelectionVisualization _selectionFrame;

        public RangeSelectionGesture(IMapPane map, SelectionVisualization selectionFrame)
        {
            _selectionFrame = selectionFrame;
            PositionRelativeTo = map;
        }
        #region MouseAdapter

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            IMapPane map = sender as IMapPane;

            if (HasDragStarted)
            {
                SetPlacement(e.GetPosition(map));
            }
        }

        private void SetPlacement(Point endPoint)
        {
            // Uses the smaller coordinates as origin and the differences as size. Example: start
            // (50,80) and end (20,100) give offset (20,80) and size 30 by 20.
            RelativePlacement placement = new RelativePlacement
            {
                XOffset = System.Math.Min(StartPoint.X, endPoint.X),
                YOffset = System.Math.Min(StartPoint.Y, endPoint.Y),
            };
            placement.WidthOffset = System.Math.Max(StartPoint.X, endPoint.X) - placement.XOffset;
            placement.HeightOffset = System.Math.Max(StartPoint.Y, endPoint.Y) - placement.YOffset;

            if (_selectionFrame != null)
            {
                AdornerPresenter.SetPlacement(_selectionFrame, placement);
            }
        }

        protected override void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            IMapPane map = sender as IMapPane;
            if (map == null)
            {
                // The sender must be the map pane; anything else throws before the selection
                // changes.
                throw new System.NullReferenceException();
            }

            List<ISelectable> newSelectables = new List<ISelectable>();

            if (HasDragStarted)
            {
                // Box selection performed
                Point endPoint = e.GetPosition(PositionRelativeTo);
                
                // Same normalisation as SetPlacement, so a drag up or to the left still gives a
                // valid rectangle.
                Rect rangeSelectionRectangle = new Rect(System.Math.Min(StartPoint.X, endPoint.X),
                    System.Math.Min(StartPoint.Y, endPoint.Y),
                    System.Math.Abs(StartPoint.X - endPoint.X),
                    System.Math.Abs(StartPoint.Y - endPoint.Y));

                ICollection<MapHitTestResult> hits = map.GeometryHitTest(new RectangleGeometry(rangeSelectionRectangle));
                // Hits without a selectable element are dropped here.
                newSelectables.AddRange(hits.Where(i => i.SelectableHit != null).Select(h => h.SelectableHit));
                
                // Area is not part of a range selection
                ISelectable areaElement = newSelectables.FirstOrDefault(a => a is AreaViewModel);
                // Removes only the first area found. When there is none, null is passed and the
                // list stays unchanged.
                newSelectables.Remove(areaElement);

                // Compass is not part of a range selection
                ISelectable compassElement = newSelectables.FirstOrDefault(c => (c as CompassViewModel) != null);
                newSelectables.Remove(compassElement);

                // Field points
                foreach (FieldPointViewModel fieldPointViewModel in newSelectables.OfType<FieldPointViewModel>().ToList())
                {
                    newSelectables.Remove(fieldPointViewModel);
                }

                // Counts the raw hits, including those without a selectable and those removed
                // above.
                if (hits.Count > 2)
                {
                    Dictionary<string, List<ISelectable>> uniqueSelectableTypes = GetUniqueSelectableTypes(newSelectables);

                    // More than one type selected, show popup
                    if (uniqueSelectableTypes.Keys.Count > 1)
                    {
                        // The map returns the chosen group name. Empty means select nothing, a
                        // known name picks that group, "All" in any case keeps every filtered
                        // element, and any other name logs a warning and selects nothing.
                        string selectableTypeName = map.GetSelectableTypeName(uniqueSelectableTypes, rangeSelectionRectangle);

                        if (string.IsNullOrEmpty(selectableTypeName))
                        {
                            newSelectables.Clear();
                            newSelectables.AddRange(SharedInstances.EmptySelectableArray);
                        }
                        else if (uniqueSelectableTypes.ContainsKey(selectableTypeName))
                        {
                            // The list is replaced by the group's own list from the dictionary.
                            newSelectables = uniqueSelectableTypes[selectableTypeName];
                        }
                        else if (!selectableTypeName.Equals("All", System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            Logger.WriteWarning($"Selection malfunction: '{selectableTypeName}' not found in dictionary");
                            newSelectables.Clear();
                            newSelectables.AddRange(SharedInstances.EmptySelectableArray);
                        }
                    }

                    else
                    {
                        // At most one type selected, show the zoom menu
                        map.ShowZoomMenu(rangeSelectionRectangle);
                    }
                }

                // If only two or less are found show the zoom menu
                else
                {
                    // With two or fewer raw hits the filtered elements are still selected after
                    // the zoom menu is shown.
                    map.ShowZoomMenu(rangeSelectionRectangle);
                }
            }
            else
            {
                // Single element selection
                MapHitTestResult hitTestResult = map.HitTest(e.GetPosition(PositionRelativeTo));
                // A click on empty space selects nothing.
                newSelectables.AddRange((hitTestResult.SelectableHit == null) ? SharedInstances.EmptySelectableArray : new ISelectable[] { hitTestResult.SelectableHit });
            }

            // Range selection performed
            map.SelectionService.SetSelectedElements(newSelectables, SelectionTypes.Auto);

            Stop();
        }

        /// <summary>
        /// Groups elements by display name. A runtime type that occurs more than once uses its
        /// plural name, otherwise its singular name. Example: two pins and one line give a plural
        /// pin key with two items and a singular line key with one.
        /// </summary>
        private Dictionary<string, List<ISelectable>> GetUniqueSelectableTypes(List<ISelectable> selectableItems)
        {
            Dictionary<string, List<ISelectable>> uniqueSelectableTypes = new Dictionary<string, List<ISelectable>>();

            foreach (ISelectable selectable in selectableItems)
            {
                string typeName;
                // Compares exact runtime types, so subclasses count as separate types.
                if (selectableItems.Count(s => s.GetType() == selectable.GetType()) > 1)
                {
                    // Multiple objects with the same type
                    typeName = selectable.SelectableTypeNamePlural;
                }
                else
                {
                    typeName = selectable.SelectableTypeNameSingular;
                }

                // Elements with no name fall into no group and so cannot be picked from the popup.
                if (!string.IsNullOrEmpty(typeName))
                {
                    if (!uniqueSelectableTypes.ContainsKey(typeName))
                    {
                        uniqueSelectableTypes.Add(typeName, new List<ISelectable>());
                    }

                    uniqueSelectableTypes[typeName].Add(selectable);
                }
            }
            return uniqueSelectableTypes;
        }

        /// <summary>
        /// Clears the frame and always returns the toolbox to the pointer tool, whether or not
        /// anything was selected.
        /// </summary>
        protected override void OnStopped()
        {
            _selectionFrame = null;

            var toolbox = ServiceLocator.GetGlobalService<IToolboxService>();
            toolbox.CurrentTool = toolbox.PointerTool;

            base.OnStopped();
        }

        #endregion
    }
}
