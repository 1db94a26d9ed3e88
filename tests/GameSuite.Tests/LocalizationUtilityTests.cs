/*
 * Checks that GetUICulture turns a numeric locale ID into a culture whose TextInfo reports
 * left-to-right or right-to-left text.
 */
using Welberex.GameSuite.Library;
using Xunit;

namespace Welberex.GameSuite.Tests
{
    public class LocalizationUtilityTests
    {
        [Fact]
        public void The_UI_culture_tells_the_flow_direction()
        {
            Assert.False(LocalizationUtility.GetUICulture(0x0409).TextInfo.IsRightToLeft);
            Assert.True(LocalizationUtility.GetUICulture(0x040D).TextInfo.IsRightToLeft);
        }
    }
}
