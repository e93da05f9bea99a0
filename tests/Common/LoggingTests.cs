using Xunit;

namespace Ellalin.Metrology.Tests.Common
{
    public class SmokeTests
    {
        [Fact]
        public void Placeholder() { Assert.True(true); }
    }
}
