using System;
using System.Linq;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.ErrorHandling;
using Xunit;

namespace Ellalin.Metrology.Tests.Can
{
    /// <summary>
    /// What the nodes of the sample virtual network report of their state: input levels and error status.
    /// </summary>
    public class CanNodeStatusTests : IClassFixture<VirtualNetworkFixture>
    {
        private readonly VirtualNetworkFixture fixture;

        public CanNodeStatusTests(VirtualNetworkFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void DS401InputBit_LowAtStart_SignalsItsLowWaitHandle()
        {
            DS401Device io = this.fixture.Node<DS401Device>("DS401");
            io.SdoWrite(0x6000, 1, new byte[] { 0x00 });

            using (DS401InputBit bit = new DS401InputBit(io, 1))
            {
                Assert.False(bit.Value);
                Assert.True(bit.LowWaitHandle.WaitOne(0));
            }
        }
    }
}
