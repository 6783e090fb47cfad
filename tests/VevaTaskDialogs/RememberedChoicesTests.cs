using VevaInterfaces.VevaTypes;
using VevaTaskDialogs;
using Xunit;

namespace Tests.VevaTaskDialogs
{
    public class RememberedChoicesTests
    {
        [Fact]
        public void Remembered_choices_round_trip_and_reset()
        {
            TaskDialogs.Reset();
            TaskDialogs.SerializedState = "DeleteProject;6;ReadingsLayersBehavior;2;NoSuchDialog;7";

            Assert.True(TaskDialogs.IsHidden(TaskDialogId.DeleteProject));
            Assert.True(TaskDialogs.IsHidden(TaskDialogId.ReadingsLayersBehavior));
            Assert.Equal("DeleteProject;6;ReadingsLayersBehavior;2", TaskDialogs.SerializedState);
            TaskDialogs.Reset(TaskDialogId.DeleteProject);
            Assert.False(TaskDialogs.IsHidden(TaskDialogId.DeleteProject));
            TaskDialogs.Reset();
            Assert.Equal(string.Empty, TaskDialogs.SerializedState);
        }
    }
}
