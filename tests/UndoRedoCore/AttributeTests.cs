using System.Linq;
using Tests.Trackable;
using UndoRedo.Core.Extensions;
using Xunit;

namespace Tests.UndoRedoCore
{
    public class AttributeTests
    {
        [Fact]
        public void Undo_affected_properties_come_from_the_interface_attributes()
        {
            var names = typeof(Shape).SelectCurrentAndBaseUndoAffectedProperties().Select(p => p.Name).OrderBy(n => n);

            Assert.Equal(new[] { "Name", "Width" }, names);
            Assert.Equal(new[] { "Label", "Name", "Note", "Width" }, typeof(Shape).SelectCurrentWriteableProperties().Select(p => p.Name).OrderBy(n => n));
        }
    }
}
