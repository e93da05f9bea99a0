/*
 * Reads state back from nodes of the shared virtual network: a DS401 input bit and its wait
 * handle, a zoom turret's PositionChanged event when its position entry changes, and CanCoder
 * error tracking. For the coder, register writes followed by UpdateErrorStatus first add and then
 * remove an active ErrorManager error. Because the network lives for the whole test class, tests
 * first set the entries they depend on.
 */
using System;
using System.Linq;
using System.Threading;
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
            // Forces input block 1 to zero, so the bit is low whatever an earlier test on the
            // shared network left there.
            io.SdoWrite(0x6000, 1, new byte[] { 0x00 });

            using (DS401InputBit bit = new DS401InputBit(io, 1))
            {
                Assert.False(bit.Value);
                Assert.True(bit.LowWaitHandle.WaitOne(0));
            }
        }

        [Fact]
        public void ZoomTurret_ReportingAPositionNoMoveTargets_RaisesPositionChanged()
        {
            DTZoomTurret zoom = this.fixture.Node<DTZoomTurret>("ZoomTurret");
            byte actual = zoom.SdoRead(0x2012, 0, 1).Data[0];
            // Any position other than the current one works: for example, actual 4 gives 3 and
            // actual 3 gives 2.
            byte passed = (byte)(actual == 3 ? 2 : 3);
            ManualResetEvent changed = new ManualResetEvent(false);
            EventHandler<TurretPositionChangedEventArgs> handler = (s, e) =>
            {
                // Filters on the chosen position so that some other change event cannot satisfy
                // the wait.
                if (e.Position == passed)
                {
                    changed.Set();
                }
            };
            zoom.PositionChanged += handler;
            try
            {
                // the turret reports a position it passes, as while homing or jogging
                zoom.SdoWrite(0x2012, 0, new byte[] { passed });

                Assert.True(changed.WaitOne(5000));
            }
            finally
            {
                zoom.PositionChanged -= handler;
                // The handler is removed first, so restoring the old position cannot set the
                // event. Restoring leaves the shared turret where the test found it.
                zoom.SdoWrite(0x2012, 0, new byte[] { actual });
            }
        }

        [Fact]
        public void CanCoder_ErrorStatusUpdate_KeepsAnActiveEncoderErrorAndClearsItWhenGone()
        {
            CanCoder coder = this.fixture.Node<CanCoder>("CanCoder");
            ICanNodeErrorHandler handler = (ICanNodeErrorHandler)coder.ErrorHandler;

            // an encoder channel fails: bit 1 of the coder's error register, which its status
            // register (0x1002) carries in its upper 16 bits
            coder.SdoWrite(0x1001, 0, new byte[] { 0x01 });
            coder.SdoWrite(0x1002, 0, BitConverter.GetBytes(0x00020100u));
            this.fixture.Bus.GenerateEmergencyMessage(
                new CanEmergencyMsg(0xFF01, 0x01, new byte[] { 0, 0, 0, 0x02, 0 }, coder.NodeId));
            // The update reads the node's registers. With the upper half set, it must report
            // EncoderFailed with the coder as the source.
            handler.UpdateErrorStatus();
            Assert.Contains(ErrorManager.GetActiveErrors(), e => e.Source == coder && e.Code == ErrorCode.EncoderFailed);

            coder.SdoWrite(0x1001, 0, new byte[] { 0x00 });
            // Keeps the same lower 16 bits as before and clears the upper half, so only the
            // encoder bit changes.
            coder.SdoWrite(0x1002, 0, BitConverter.GetBytes(0x00000100u));
            handler.UpdateErrorStatus();
            Assert.DoesNotContain(ErrorManager.GetActiveErrors(), e => e.Source == coder);
        }
    }
}
