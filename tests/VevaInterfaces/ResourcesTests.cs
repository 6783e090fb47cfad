using VevaInterfaces.Properties;
using Xunit;

namespace Tests.VevaInterfaces
{
    public class ResourcesTests
    {
        [Fact]
        public void Display_texts_are_found_under_the_name_the_designer_asks_for()
        {
            Assert.Equal("Aerial with labels", Resources.MapMode_AerialWithLabels);
            Assert.Equal("m", Resources.TargetListColumn_MeterUnit);
            Assert.NotNull(Resources.MapMode_Kosmosnimki_Aerial);
        }
    }
}
