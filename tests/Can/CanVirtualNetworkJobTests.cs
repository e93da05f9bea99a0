/*
 * Runs each job of the CANopen layer against the shared virtual network: creating nodes from the
 * configuration, SDO and PDO traffic, emergency messages that become errors, configuring from the
 * DCFs with difference scans, DS401 I/O, and each driver's blocking and Begin/End calls. Tests
 * reach nodes through the fixture by configuration key. They check results either through the
 * drivers' getters or through SDO reads of the entries the drivers write. State written to a
 * shared node stays for later tests, so tests that change a mapping or register an event undo it
 * in finally blocks.
 */
using System;
using System.Linq;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.Network.Virtual;
using Ellalin.Metrology.ErrorHandling;
using Xunit;

namespace Ellalin.Metrology.Tests.Can
{
    /// <summary>
    /// The jobs of the CANopen layer on the sample virtual network (config/Can/CanNetwork.config).
    /// </summary>
    public class CanVirtualNetworkJobTests : IClassFixture<VirtualNetworkFixture>
    {
        private readonly VirtualNetworkFixture fixture;

        public CanVirtualNetworkJobTests(VirtualNetworkFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void BuildNetwork_CreatesEachConfiguredNodeByItsKey_AndInitializesIt()
        {
            // Builds its own network instead of using the fixture, so what gets tested is
            // connecting and initializing a fresh network.
            VirtualCanOpenNetwork network = (VirtualCanOpenNetwork)CanTestNetwork.Make(CanTestNetwork.VirtualConfig);
            try
            {
                network.Connect();
                network.Initialize();

                Assert.True(network.IsConnected);
                Assert.True(network.IsInitialized);
                // The expected order is exact, so adding or reordering nodes in the sample
                // configuration changes this list.
                Assert.Equal(
                    new[] { "ObjectiveTurret", "ZoomTurret", "Stepper", "NDWheel", "RingSpot", "LedLlc", "TempSensor", "CanCoder", "BridgeRampNode", "Joystick", "DS401" },
                    network.Nodes.Cast<CanNode>().Select(n => n.DeviceIdString).ToArray());
                Assert.IsType<DTObjectiveTurret>(network.GetCanNode("ObjectiveTurret"));
                Assert.IsType<DMStepperDriver>(network.GetCanNode("Stepper"));
                Assert.IsType<EllalinBridgeRampNode>(network.GetCanNode("BridgeRampNode"));
                // Looks the node up by node id as well as by key: 0x25 is the DS401 node.
                Assert.IsType<DS401Device>(network.GetCanNode(0x25));
                // The node's key is the failure message, so a failure names the node that did not
                // initialize.
                Assert.All(network.Nodes.Cast<CanNode>(), n => Assert.True(n.IsInitialized, n.DeviceIdString));
            }
            finally
            {
                ((VirtualCanInterface)network.CanInterface).Dispose();
            }
        }

        [Fact]
        public void Sdo_WriteThenRead_ReturnsTheWrittenEntry()
        {
            CanNode led = this.fixture.Node<LedLlc>("LedLlc");

            // The round trip uses raw SDO calls only, with no driver method in between.
            led.SdoWrite(0x2005, 0, BitConverter.GetBytes((ushort)0x1234));
            Sdo read = led.SdoRead(0x2005, 0, 2);

            Assert.Equal(0x1234, BitConverter.ToUInt16(read.Data, 0));
        }

        [Fact]
        public void Pdo_TransmitRequestAndReceive_RaiseTheRegisteredEvent()
        {
            DS401Device io = this.fixture.Node<DS401Device>("DS401");
            // Transmit PDO COB-ID is 0x180 plus the node id; the receive PDO below uses 0x200 plus
            // the node id.
            Pdo tpdo = new Pdo(0x180u + io.NodeId);
            ManualResetEvent got = new ManualResetEvent(false);
            // signals a transmit PDO of the node that carries the new analog input value
            EventHandler<PdoReceivedEventArgs> handler = (s, e) =>
            {
                // Reads bytes 1 and 2 of the PDO data as the value, so the test depends on where
                // the sample mapping places the analog input.
                if (BitConverter.ToInt16(e.Pdo.Data, 1) == -321)
                {
                    got.Set();
                }
            };
            // Registered before the input write, because the change-of-state PDO could otherwise
            // go out before anyone listens.
            io.RegisterPdoEvent(tpdo, handler);
            try
            {
                // the node's input changes: its transmit PDO goes out on change of state
                io.SdoWrite(0x6401, 1, BitConverter.GetBytes((short)-321));
                Assert.True(got.WaitOne(5000));

                // a request (RTR) makes the node send it again although nothing changed
                got.Reset();
                // The event was reset just before the request, so this wait passes only on the PDO
                // sent in answer to it.
                io.RequestPdo(tpdo);
                Assert.True(got.WaitOne(5000));

                // a receive PDO sent by the master sets the node's mapped output
                Pdo rpdo = new Pdo(0x200u + io.NodeId, 1);
                // One data byte, matching the length 1 given to the constructor.
                rpdo.Data = new byte[] { 0xA5 };
                io.TransmitPdo(rpdo);
                Assert.Equal(0xA5, io.SdoRead(0x6200, 1, 1).Data[0]);
            }
            finally
            {
                // Unregistered so the handler does not outlive the test on the shared node.
                io.UnregisterPdoEvent(tpdo, handler);
            }
        }

        [Fact]
        public void Emergency_ReachesTheNodesErrorTracker_AndBecomesAnError()
        {
            DTObjectiveTurret turret = this.fixture.Node<DTObjectiveTurret>("ObjectiveTurret");

            // over-current, reported with bit 6 of the module's error register set
            this.fixture.Bus.GenerateEmergencyMessage(
                new CanEmergencyMsg(0x2391, 0x01, new byte[] { 0, 0, 0, 0, 0x40 }, turret.NodeId));
            // Single also asserts that exactly one active error has the turret as its source.
            Error error = ErrorManager.GetActiveErrors().Single(e => e.Source == turret);
            Assert.Equal(ErrorCode.ObjectiveMotorOverCurrentLimitTripped, error.Code);

            // the module reports the register clear again: the error goes away
            this.fixture.Bus.GenerateEmergencyMessage(
                new CanEmergencyMsg(0x0000, 0x00, new byte[5], turret.NodeId));
            // An emergency with error code 0 and a zero register must remove the turret's error.
            Assert.DoesNotContain(ErrorManager.GetActiveErrors(), e => e.Source == turret);
        }

        [Fact]
        public void ConfigurationManager_WritesTheDcfValues_AndNetworkScannerFindsTheDifference()
        {
            LedLlc led = this.fixture.Node<LedLlc>("LedLlc");
            VarObject limit = led.Dictionary.VarObjects.GetVarObjectByIndex(0x2002);
            // Writes a value assumed to differ from the DCF parameter, so the scan below must
            // report 0x2002.
            led.SdoWrite(0x2002, 0, BitConverter.GetBytes((ushort)777));

            NetworkScanner scanner = new NetworkScanner();
            // The scan must list entry 0x2002, whose value on the node now differs from the DCF.
            Assert.Contains(scanner.DifferenceScan(led).Cast<DictionaryObject>(), o => o.Index == 0x2002);

            new ConfigurationManager().ConfigureNode(led);

            // ParameterValue is text and is parsed here to the value that ConfigureNode must have
            // written.
            Assert.Equal(ushort.Parse(limit.ParameterValue), BitConverter.ToUInt16(led.SdoRead(0x2002, 0, 2).Data, 0));
            Assert.DoesNotContain(scanner.DifferenceScan(led).Cast<DictionaryObject>(), o => o.Index == 0x2002);
        }

        [Fact]
        public void ConfigurationManager_SkipsAPdoRecordThatAConfiguringEntryHandlerCancels()
        {
            DS401Device io = this.fixture.Node<DS401Device>("DS401");
            // Keeps the current mapping entry so it can be restored in finally.
            byte[] mapped = io.SdoRead(0x1A00, 1, 4).Data;
            ConfigurationManager manager = new ConfigurationManager();
            // Cancels only the record 0x1A00; other entries are left to the manager.
            manager.ConfiguringEntry += (s, e) => e.Cancel = e.ConfigurationObject is RecordObject && e.ConfigurationObject.Index == 0x1A00;
            // A CANopen mapping word for object 0x6000, subindex 2, 8 bits, assumed to differ from
            // what the DCF would write. Its survival shows that the record was skipped.
            io.SdoWrite(0x1A00, 1, BitConverter.GetBytes(0x60000208));
            try
            {
                manager.ConfigureNode(io);

                Assert.Equal(0x60000208, BitConverter.ToInt32(io.SdoRead(0x1A00, 1, 4).Data, 0));
            }
            finally
            {
                io.SdoWrite(0x1A00, 1, mapped);
            }
        }

        [Fact]
        public void DS401_DigitalAndAnalogIo_ThroughTheDeviceAndItsBits()
        {
            DS401Device io = this.fixture.Node<DS401Device>("DS401");

            io.DigitalOutputWrite8(1, 0x05);
            Assert.Equal(0x05, io.DigitalOutputRead8(1));
            DS401OutputBit output = new DS401OutputBit(io, 2, false);
            output.Value = true;
            // Output 2 is bit 1 of block 1, so setting it turns 0x05 into 0x07.
            Assert.Equal(0x07, io.DigitalOutputRead8(1));

            // the field sets input 2 (bit 1) of the first 8-bit input block
            io.SdoWrite(0x6000, 1, new byte[] { 0x02 });
            Assert.Equal(0x02, io.DigitalInputRead8(1));
            // Bits are numbered from 1: input 2 is the set bit 0x02, and input 1 is bit 0, which
            // stays clear.
            Assert.True(new DS401InputBit(io, 2).Value);
            Assert.False(new DS401InputBit(io, 1).Value);

            io.SdoWrite(0x6401, 2, BitConverter.GetBytes((short)1500));
            // Analog input channel 2 reads entry 0x6401, subindex 2.
            Assert.Equal(1500, io.AnalogInputRead16(2));
            io.AnalogOutputWrite16(1, -42);
            Assert.Equal(-42, io.AnalogOutputRead16(1));
        }

        [Fact]
        public void ObjectiveTurret_MovesBlockingAndBeginEnd()
        {
            DTObjectiveTurret turret = this.fixture.Node<DTObjectiveTurret>("ObjectiveTurret");

            // Move returns only once the turret has arrived; the Begin/End pair below must give
            // the same result.
            turret.Move(3);
            Assert.Equal(3, turret.GetActualPosition());

            turret.EndMove(turret.BeginMove(5, null, null));
            Assert.Equal(5, turret.GetActualPosition());
        }

        [Fact]
        public void ObjectiveTurret_BeginEndMoveToItsCurrentPosition_Completes()
        {
            DTObjectiveTurret turret = this.fixture.Node<DTObjectiveTurret>("ObjectiveTurret");
            // Puts the turret at 4 first, so the following move asks for no change at all and
            // EndMove must still return.
            turret.Move(4);

            turret.EndMove(turret.BeginMove(4, null, null));

            Assert.Equal(4, turret.GetActualPosition());
        }

        [Fact]
        public void ZoomTurret_MovesBlockingAndBeginEnd_AndReadsItsTubeTable()
        {
            DTZoomTurret zoom = this.fixture.Node<DTZoomTurret>("ZoomTurret");

            zoom.Move(2);
            Assert.Equal(2, zoom.GetActualPosition());
            zoom.EndMove(zoom.BeginMove(4, null, null));
            Assert.Equal(4, zoom.GetActualPosition());

            // Six entries are expected in the tube table of the sample zoom turret.
            Assert.Equal(6, zoom.GetDeviceZoomPositionTable().Count);
        }

        [Fact]
        public void Stepper_MovesAndHomes_BlockingAndBeginEnd()
        {
            DMStepperDriver stepper = this.fixture.Node<DMStepperDriver>("Stepper");

            stepper.Move(1200);
            Assert.Equal(1200, stepper.GetActualPosition());
            // Positions are signed: the Begin/End move goes to a negative target.
            stepper.EndMove(stepper.BeginMove(-300, null, null));
            Assert.Equal(-300, stepper.GetActualPosition());

            // Homing ends at position 0.
            stepper.EndHome(stepper.BeginHome(null, null));
            Assert.Equal(0, stepper.GetActualPosition());
        }

        [Fact]
        public void NDWheel_SetsItsLightLevelAndHomes()
        {
            NDWheel wheel = this.fixture.Node<NDWheel>("NDWheel");

            wheel.SetLightLevel(40);
            // Compared to one decimal place, because the level is a double.
            Assert.Equal(40, wheel.GetLightLevel(), 1);
            wheel.EndSetLightLevel(wheel.BeginSetLightLevel(75, null, null));
            Assert.Equal(75, wheel.GetLightLevel(), 1);

            wheel.Home();
            Assert.True(wheel.IsHomed);
        }

        [Fact]
        public void RingSpot_SwitchesMode_BlockingAndBeginEnd()
        {
            RingSpot ringSpot = this.fixture.Node<RingSpot>("RingSpot");

            ringSpot.SetRingSpotMode(RingSpotMode.Ring);
            Assert.Equal(RingSpotMode.Ring, ringSpot.RingSpotMode);
            ringSpot.EndSetRingSpotMode(ringSpot.BeginSetRingSpotMode(RingSpotMode.Spot, null, null));
            Assert.Equal(RingSpotMode.Spot, ringSpot.RingSpotMode);
        }

        [Fact]
        public void Led_SetsItsLevel_InTheIntensityEntry()
        {
            LedLlc led = this.fixture.Node<LedLlc>("LedLlc");

            // A raw level, written unscaled into entry 0x2001, unlike SetLightLevelPercent.
            led.SetLightLevel(2500);

            Assert.Equal(2500, BitConverter.ToUInt16(led.SdoRead(0x2001, 0, 2).Data, 0));
            Assert.Equal(2500, led.GetLightLevel());
        }

        [Fact]
        public void TemperatureSensor_ReadsTheSensorEntry_InDegrees()
        {
            TemperatureSensor sensor = this.fixture.Node<TemperatureSensor>("TempSensor");

            sensor.SdoWrite(0x7130, 2, BitConverter.GetBytes((short)235));

            // A raw 235 reads as 23.5 degrees, one tenth of a degree per unit, compared to three
            // decimal places.
            Assert.Equal(23.5, sensor.GetCurrentTemperature(2), 3);
        }

        [Fact]
        public void CanCoder_ReadsTheEncoderPosition()
        {
            CanCoder coder = this.fixture.Node<CanCoder>("CanCoder");
            coder.SdoWrite(0x6020, 1, BitConverter.GetBytes(100000));

            // Only a non-zero result is checked, so the scaling by the second argument is not
            // pinned down here.
            double position = coder.GetPosition(1, 1.0);

            Assert.NotEqual(0.0, position);
        }

        [Fact]
        public void BridgeRampNode_SetsUpAndStartsARamp()
        {
            EllalinBridgeRampNode ramp = this.fixture.Node<EllalinBridgeRampNode>("BridgeRampNode");

            ramp.SetSelectedRamp(2);
            ramp.SetTriggerFrame(2, 12);
            ramp.SetRampRate(2, 1.5f);
            ramp.SetRampBuffer(2, new ushort[] { 1, 2, 3, 4 });
            ramp.StartRamp();

            Assert.Equal(2u, ramp.GetSelectedRamp());
            Assert.Equal(12u, ramp.GetTriggerFrame(2));
            Assert.Equal(1.5f, ramp.GetRampRate(2));
            Assert.True(ramp.IsRampValid(2));
            // The four ushort values are stored little-endian in subindex 5 of entry 0x2004: 1
            // becomes bytes 1, 0, and so on.
            Assert.Equal(new byte[] { 1, 0, 2, 0, 3, 0, 4, 0 }, ramp.SdoRead(0x2004, 5, 8).Data);
            Assert.Equal(0, ramp.GetRampStatusRegister());
        }

        [Fact]
        public void Joystick_DrivesItsAxesAndReadsItsSticks()
        {
            Joystick joystick = this.fixture.Node<Joystick>("Joystick");

            joystick.MoveAxis(1, 4000, true);
            // Axis 1 uses entry 0x2011 and axis 2 uses entry 0x2012. For axis 1, subindex 6 holds
            // the target and subindex 4 the move profile; for axis 2, subindex 2 holds the
            // velocity.
            Assert.Equal(4000, BitConverter.ToInt32(joystick.SdoRead(0x2011, 6, 4).Data, 0));
            Assert.Equal(Joystick.AxisMoveProfile.AbsolutePosition, (Joystick.AxisMoveProfile)joystick.SdoRead(0x2011, 4, 1).Data[0]);

            joystick.MoveAxisAtVelocity(2, -250);
            Assert.Equal(-250, BitConverter.ToInt32(joystick.SdoRead(0x2012, 2, 4).Data, 0));

            joystick.SetJoystickEnabled(0, true);
            Assert.Equal(0x8001, joystick.GetJoystickEnable());
            // Dead zone 10 is read without writing it first, so it comes from the node's
            // initialized state.
            Assert.Equal(10, joystick.GetAxisDeadZone(0));
        }
    }
}
