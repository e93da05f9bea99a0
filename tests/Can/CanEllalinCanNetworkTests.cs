/*
 * Exercises the network built from the bridge configuration. Each test makes a fresh network
 * through CanTestNetwork and reaches nodes either through CanNode or straight through
 * EllalinCanBridge.Instance. Most tests disconnect in a finally block, so the process-wide bridge
 * is left disconnected for the next test. The failure paths cover an unanswered bridge address, an
 * SDO abort, an SDO timeout and a call made after disconnecting.
 */
using System;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.EllalinCan;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Can.Network;
using Xunit;

namespace Ellalin.Metrology.Tests.Can
{
    /// <summary>
    /// The sample network with NetworkType EllalinCan (config/Can/CanNetwork.EllalinCan.config): the
    /// Ethernet CAN bridge, played by the stand-in of its driver, at this machine (127.0.0.1).
    /// </summary>
    public class CanEllalinCanNetworkTests
    {
        [Fact]
        public void EllalinCanNetwork_ConnectsToTheBridge_AndTheBridgeInstanceReadsWhatWasWritten()
        {
            EllalinCanOpenNetwork network = (EllalinCanOpenNetwork)CanTestNetwork.Make(CanTestNetwork.EllalinCanConfig);
            try
            {
                network.Connect();
                network.Initialize();

                Assert.True(network.IsConnected);
                Assert.True(network.IsInitialized);
                // The network's bridge is the singleton itself, so the raw SDO calls below reach
                // the same connection as the network.
                Assert.Same(EllalinCanBridge.Instance, network.Bridge);
                Assert.Equal("127.0.0.1", network.BridgeSettings.Address.IPAddress.ToString());

                // Writes two bytes to node 0x31, entry 0x2010 subindex 5, without going through
                // any CanNode. The read below uses the size-only constructor and expects the
                // bridge to report exactly those two bytes.
                EllalinCanBridge.Instance.SdoWrite(new Sdo(0x31, 0x2010, 5, BitConverter.GetBytes((ushort)0x0C08)));
                Sdo read = new Sdo(0x31, 0x2010, 5, 2);
                EllalinCanBridge.Instance.SdoRead(read);

                Assert.Equal(0x0C08, BitConverter.ToUInt16(read.Data, 0));
                Assert.Equal(2, read.Result.Size);
            }
            finally
            {
                network.Disconnect();
            }
        }

        [Fact]
        public void Nmt_SendQueryAndWait_ForANodeOnTheBridge()
        {
            EllalinCanOpenNetwork network = (EllalinCanOpenNetwork)CanTestNetwork.Make(CanTestNetwork.EllalinCanConfig);
            try
            {
                network.Connect();
                CanNode led = network.GetCanNode("LedLlc");
                led.SdoWrite(0x2001, 0, BitConverter.GetBytes((ushort)100)); // the node answers from now on

                network.SendNmt(led, NmtCommand.Start);
                Assert.Equal(NodeState.Operational, network.GetNmt(led));
                // Passes because the node already reports Operational; 500 bounds the wait.
                Assert.True(CanOpenNetwork.WaitUntilNmtState(led, NodeState.Operational, 500));

                network.SendNmt(led, NmtCommand.Stop);
                Assert.Equal(NodeState.Stopped, network.GetNmt(led));

                // This is the broadcast form, with no node argument. It must reach the LED node
                // too and move it from Stopped to PreOperational.
                network.SendNmt(NmtCommand.PreOperational);
                Assert.Equal(NodeState.PreOperational, network.GetNmt(led));
            }
            finally
            {
                network.Disconnect();
            }
        }

        [Fact]
        public void Disconnect_LeavesTheNetworkNotConnected()
        {
            EllalinCanOpenNetwork network = (EllalinCanOpenNetwork)CanTestNetwork.Make(CanTestNetwork.EllalinCanConfig);
            network.Connect();
            network.Disconnect();

            Assert.False(network.IsConnected);
        }

        [Fact]
        public void Connect_ToABridgeThatDoesNotAnswer_FailsWithBridgeNotFound()
        {
            // Swaps one address in the sample file for another at which no bridge answers. The
            // helper asserts that the old text is present, so a changed sample file fails there
            // rather than connecting.
            CanOpenNetwork network = CanTestNetwork.Make(CanTestNetwork.NetworkSection(
                CanTestNetwork.EllalinCanConfig, "02-00-00-00-00-01", "02-00-00-00-00-99"));

            ApplicationException ex = Assert.Throws<ApplicationException>(() => network.Connect());

            Assert.Contains("bridge not found", ex.Message);
            Assert.False(network.IsConnected);
        }

        [Fact]
        public void SdoErrors_OnTheBridge_ReportTheAbortCode_TheTimeout_AndNotConnected()
        {
            EllalinCanOpenNetwork network = (EllalinCanOpenNetwork)CanTestNetwork.Make(CanTestNetwork.EllalinCanConfig);
            // The node object is taken before Connect and kept after Disconnect, so the last
            // assertion can still call it on a disconnected network.
            CanNode led = network.GetCanNode("LedLlc");
            try
            {
                network.Connect();
                led.SdoWrite(0x2001, 0, BitConverter.GetBytes((ushort)1));

                // an entry the node does not hold
                SdoException missing = Assert.Throws<SdoException>(() => led.SdoRead(0x2FFF, 0, 4));
                Assert.Equal(SdoAbortCode.DoesNotExist, missing.SdoResult.AbortCode);

                // a node that does not answer
                EllalinCanOpenSdoException silent = Assert.Throws<EllalinCanOpenSdoException>(
                    () => EllalinCanBridge.Instance.SdoRead(new Sdo(0x7E, 0x1000, 0, 4)));
                // The read of node 0x7E went straight to the bridge. Its timeout comes back as the
                // bridge's own exception type with a result code, not as the SdoException that
                // CanNode raises.
                Assert.Equal(EllalinSdoResultCode.Timeout, silent.SdoResult.ResultCode);
            }
            finally
            {
                network.Disconnect();
            }

            SdoException notConnected = Assert.Throws<SdoException>(() => led.SdoRead(0x2001, 0, 2));
            // After Disconnect the node wraps the bridge error. This cast throws
            // InvalidCastException if the inner exception is of another type.
            Assert.Equal(ApiReturnValue.NotConnected, ((EllalinCanOpenException)notConnected.InnerException).ReturnValue);
        }
    }
}
