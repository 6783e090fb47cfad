using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BriroNo.Adorners;
using BriroNo.Adorners.PlacemarkEdit;
using BriroNo.ProjectExplorerTreeView;
using CommonLightweightUtils.Memento;
using UndoRedo.Core.Actions;
using UndoRedo.Core.Additional;
using UndoRedo.Core.Engine;
using UndoRedo.Core.Extensions;
using VevaCore;
using VevaInterfaces;
using VevaViewModels.Domain;
using VevaViewModels.VisualLayers.Support;
using Xunit;

namespace Tests.BriroNo
{
    public class AdornerEditTests
    {
        // Gets and restores state as the field and resize extensions do for their element.
        private sealed class FieldOriginator : IOriginator<ResizeFieldMemento>
        {
            public FieldOriginator(MasterFieldViewModel field) => Field = field;
            public MasterFieldViewModel Field { get; }
            public ResizeFieldMemento GetMemento() => new ResizeFieldMemento(Field.Contour.Points.ToArray());
            public void RestoreFromMemento(ResizeFieldMemento memento) => Field.ModifyContour(memento.Corners);
        }

        private sealed class SizeOriginator : IOriginator<ResizeSizeMemento>
        {
            private readonly IExtensible _item;
            public SizeOriginator(IExtensible item) => _item = item;
            public ResizeSizeMemento GetMemento() => new ResizeSizeMemento(_item.Location, _item.Height, _item.Width);
            public void RestoreFromMemento(ResizeSizeMemento memento)
            {
                _item.Location = memento.Location;
                _item.Height = memento.Height;
                _item.Width = memento.Width;
            }
        }

        private sealed class ExtensionsService : IExtensionsService
        {
            public List<Extension> Created { get; } = new List<Extension>();
            public IEnumerable<IExtension> CreateExtensions(IExtensionManagerRule managerRule, IExtensible extensible)
            {
                var extension = new Extension();
                Created.Add(extension);
                return new[] { extension };
            }
            public IExtensionManagerRule[] GetExtensionManagersForItem(IExtensible item) => new IExtensionManagerRule[1];
            public IExtensionsService RegisterExtensionManager<T>(T extensionManager) where T : IExtensionManager => this;
            public IExtensionsService RegisterExtensionFor<TExtensible, TExtension, TExtensionManager>()
                where TExtensible : IExtensible where TExtension : IExtension where TExtensionManager : IExtensionManager => this;
            public IExtensionsService RegisterExtensionFor<TExtensible, TExtension, TExtensionManager>(System.Func<TExtensible, bool> canApplyPredicate)
                where TExtensible : IExtensible where TExtension : IExtension where TExtensionManager : IExtensionManager => this;
        }

        private sealed class Extension : IExtension
        {
            public bool Removed { get; private set; }
            public void OnRemove() => Removed = true;
        }

        private static MasterFieldViewModel Square() =>
            new MasterFieldViewModel(null, new ProjectViewModel(), new FieldModel { LocationInProject = new Point(1, 1) }, "Field",
                new[] { new Point(0, 0), new Point(2, 0), new Point(2, 2), new Point(0, 2) });

        [Fact]
        public void Field_outline_edits_change_the_contour_and_rebuild_extensions()
        {
            var field = Square();
            var changes = new List<string>();
            field.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            field.ModifyContour(1, new Point(3, 0));
            field.InsertPointAt(2, new Point(3, 1));
            field.RemovePointAt(0);
            Assert.Equal(new[] { new Point(3, 0), new Point(3, 1), new Point(2, 2), new Point(0, 2) }, field.Contour.Points);
            Assert.Equal(3, changes.Count(c => c == nameof(field.Contour)));

            // Turning about the field's location turns the outline with it.
            field.ModifyContour(new[] { new Point(0, 0), new Point(2, 0), new Point(2, 2) });
            field.Angle = 180;
            Assert.Equal(new[] { new Point(2, 2), new Point(0, 2), new Point(0, 0) },
                field.Contour.Points.Select(p => new Point(System.Math.Round(p.X, 9), System.Math.Round(p.Y, 9))));

            // Without a service nothing is rebuilt; afterwards the old extensions are removed.
            field.ReapplyExtensionServer();
            var service = new ExtensionsService();
            field.ReapplyExtensionServer(service, null);
            field.ReapplyExtensionServer();
            Assert.Equal(new[] { true, false }, service.Created.Select(e => e.Removed));

            field.ProjectViewModel.SuspendMapDataLayerUpdates(true, LayerType.MasterFields, field);
            Assert.True(field.ProjectViewModel.IsMapDataLayerUpdateSuspended(LayerType.MasterFields, field));
            field.ProjectViewModel.SuspendMapDataLayerUpdates(false, LayerType.MasterFields, field);
            Assert.False(field.ProjectViewModel.IsMapDataLayerUpdateSuspended(LayerType.MasterFields, field));
        }

        [Fact]
        public void Outline_drags_and_corner_edits_are_undo_steps_and_unchanged_outlines_none()
        {
            var field = Square();
            var service = new UndoService();
            var originator = new FieldOriginator(field);
            var rebuilds = 0;
            Point[] Edit(System.Action edit)
            {
                var before = originator.GetMemento();
                edit();
                originator.RecordOutlineStep(before, "Resize field", service, () => rebuilds++);
                return field.Contour.Points.ToArray();
            }

            var start = field.Contour.Points.ToArray();
            var dragged = Edit(() => field.ModifyContour(1, new Point(3, 0)));
            var added = Edit(() => field.InsertPointAt(2, new Point(3, 1)));
            // A drag on a locked field moves nothing.
            Edit(() => { });
            Assert.Equal(2, service.UndoActions.Count);

            service.Undo();
            Assert.Equal(dragged, field.Contour.Points);
            service.Undo();
            Assert.Equal(start, field.Contour.Points);
            service.Redo();
            Assert.Equal(dragged, field.Contour.Points);
            service.Redo();
            Assert.Equal(added, field.Contour.Points);
            Assert.Equal(6, rebuilds);
        }

        [Fact]
        public void Resize_memento_is_restored_when_the_drag_is_undone_or_rolled_back()
        {
            var placemark = new PlacemarkViewModel(null) { Location = new Point(1, 1), Width = 2, Height = 3 };
            var service = new UndoService();
            var originator = new SizeOriginator(placemark);

            void Drag(double width)
            {
                var transaction = service.StartTransaction("Resize", new UndoAffectedElementDecorator<IExtensible>(placemark));
                service.Execute(new UndoableCaretakerAction<UndoAffectedElementDecorator<IExtensible>, ResizeSizeMemento>(
                    "ResizeThumb", new UndoAffectedElementDecorator<IExtensible>(placemark),
                    item => { item.Payload.Width = width; item.Payload.Location = new Point(width, 1); }, originator));
                if (width > 0) transaction.Commit(); else transaction.Rollback();
            }

            Drag(6);
            Drag(-1);
            Assert.Equal((new Point(6, 1), 6.0, 3.0), (placemark.Location, placemark.Width, placemark.Height));
            service.Undo();
            Assert.Equal((new Point(1, 1), 2.0), (placemark.Location, placemark.Width));
            Assert.False(service.CanUndo);
        }

        [Fact]
        public void Placemark_editor_and_tree_layout_keep_their_state()
        {
            int commits = 0, discards = 0;
            var editor = new PlacemarkTextEditControlViewModel(() => discards++, () => commits++);
            editor.InitAndShow("Well 1");
            editor.PlacemarkText = "Well 12";
            ((System.Windows.Input.ICommand)editor.CommitChangesCommand).Execute(null);
            ((System.Windows.Input.ICommand)editor.DiscardChangesCommand).Execute(null);
            Assert.Equal((true, 7, 1, 1), (editor.IsVisible, editor.PlacemarkTextLength, commits, discards));

            var layout = new TreeLayout { SelectedItemId = "a" };
            layout.ExpandedNodeIds.Add("b");
            Assert.Equal((true, false), (layout.IsNodeExpanded("b"), layout.IsNodeExpanded("a")));
        }
    }
}
