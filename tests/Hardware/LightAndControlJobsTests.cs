/*
 * Drives the light, monitoring and control devices of the shared initialized sample hardware and
 * checks both the driver side and what reached the CAN nodes. DeviceWrites plays the device's part
 * by writing SDOs into a node's virtual dictionary. The Bridge property reads back the bridge
 * node's outputs, configuration and trigger frame. Since the fixture is shared, each test that
 * switches a device, adds a listener or writes device input restores it in a finally block.
 * DeviceJobsTests.WaitFor waits for input that the bus delivers asynchronously.
 */
using System;
using System.IO;
using System.Threading;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Can.Network.Virtual;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.FrameGrabbing;
using Ellalin.Metrology.Hardware.IntensityMonitor;
using Ellalin.Metrology.Hardware.LightSource;
using Ellalin.Metrology.Hardware.Wand;
using DoubleValueChangedEventArgs = Ellalin.Metrology.Common.DoubleValueChangedEventArgs;
using RingSpotMode = Ellalin.Metrology.Hardware.RingSpot.RingSpotMode;
using RingSpotModeChangedEventArgs = Ellalin.Metrology.Hardware.RingSpot.RingSpotModeChangedEventArgs;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// The light sources (CAN LED, ND wheel, diffuser disk attenuator, auxiliary bridge light),
    /// the light intensity monitor, the wand, the align view switch and the trigger controller of
    /// the sample hardware. Input a device gives on its own (a button press, an external enable,
    /// measured intensities) is written into its node's virtual dictionary, from where the bus
    /// carries it to the driver as the real device would.
    /// </summary>
    public class LightAndControlJobsTests : IClassFixture<SampleHardware>
    {
        /// <summary>
        /// Node ids of the sample configuration's devices; DeviceWrites and the Bridge property
        /// address the nodes through these.
        /// </summary>
        private const byte BridgeNodeId = 0x7F;
        private const byte WandNodeId = 0x48;
        private const byte DiffuserNodeId = 0x34;
        private const byte IntensityMonitorNodeId = 0x30;

        private readonly InstrumentHardware hardware;

        public LightAndControlJobsTests(SampleHardware sample)
        {
            hardware = sample.Hardware;
        }

        /// <summary>
        /// Writes a value into a node's dictionary from the device side of the virtual bus.
        /// </summary>
        private void DeviceWrites(byte nodeId, ushort index, byte subIndex, params byte[] data)
        {
            ((VirtualCanOpenNetwork)hardware.CanNetwork).CanInterface.SdoWrite(new Sdo(nodeId, index, subIndex, data));
        }

        private EllalinCanBridgeNode Bridge
        {
            // Fetched from the network on each use and cast, which throws InvalidCastException if
            // that node is not a bridge node.
            get { return (EllalinCanBridgeNode)hardware.CanNetwork.GetCanNode(BridgeNodeId); }
        }

        [Fact]
        public void NdWheelMovesToTheSetLightLevel()
        {
            ILightLevelController level = hardware.LightSources["Laser"].LightLevelController;
            CanNdWheelLightLevelController wheel = (CanNdWheelLightLevelController)level;

            // The synchronous setter must leave the wheel at the new level and stable.
            level.LightLevel = 30;
            Assert.Equal(30, level.LightLevel, 1);
            Assert.True(level.IsStable);

            // The asynchronous pair: once EndSetLightLevel returns, the wheel's target must be 70.
            IAsyncResult result = level.BeginSetLightLevel(70, null, null);
            level.EndSetLightLevel(result);
            Assert.Equal(70, wheel.CanNdWheel.TargetLightLevelPercent, 1);
        }

        [Fact]
        public void NdWheelRejectsALevelAboveFullScale()
        {
            ILightLevelController level = hardware.LightSources["Laser"].LightLevelController;
            double before = level.LightLevel;

            // 120 is above full scale, so the setter throws and the level stays as it was.
            Assert.Throws<ArgumentOutOfRangeException>(() => level.LightLevel = 120);
            Assert.Equal(before, level.LightLevel, 1);
        }

        [Fact]
        public void DiffuserDiskBlocksTheBeamUntilExternallyEnabled()
        {
            IBeamAttenuator attenuator = hardware.LightSources["Led"].BeamAttenuator;
            Assert.True(attenuator.IsBeamBlocked);

            // Writes 0x08 at 0x2001 of the diffuser node from the device side, the external enable
            // that the attenuator waits for.
            DeviceWrites(DiffuserNodeId, 0x2001, 0, 0x08);
            try
            {
                DeviceJobsTests.WaitFor(() => !attenuator.IsBeamBlocked);
                Assert.False(attenuator.IsBeamBlocked);
            }
            finally
            {
                // Writing 0 withdraws the enable, and waiting for the block again leaves the
                // shared attenuator as it was found.
                DeviceWrites(DiffuserNodeId, 0x2001, 0, 0x00);
                DeviceJobsTests.WaitFor(() => attenuator.IsBeamBlocked);
            }
            Assert.True(attenuator.IsBeamBlocked);
        }

        [Fact]
        public void AuxiliaryBridgeLightSwitchesTheBridgeOutput()
        {
            ILightSourceController laser = hardware.LightSources["Laser"].SourceController;
            Assert.True(laser.IsEnabled);

            // Disabling the laser sets the bridge digital output to 1 and enabling it sets the
            // output back to 0, so the output is read after each switch.
            laser.IsEnabled = false;
            Assert.False(laser.IsEnabled);
            Assert.Equal(1, Bridge.DigitalOutputRead8());

            laser.IsEnabled = true;
            Assert.True(laser.IsEnabled);
            Assert.Equal(0, Bridge.DigitalOutputRead8());
        }

        [Fact]
        public void IntensityMonitorTakesItsDefaultsAndReadsTheVsyncTable()
        {
            ILightIntensityMonitor monitor = hardware.LightIntensityMonitor;
            // The defaults the monitor gets when built: Gain 4, Offset 2 and four readings.
            Assert.Equal(4, monitor.Gain);
            Assert.Equal(2, monitor.Offset);
            Assert.Equal(4, monitor.ReadingCount);

            monitor.Active = true;
            Assert.True(monitor.Active);
            // No values are available while the monitor is active and before any reading has
            // arrived.
            Assert.Null(monitor.GetValues());
            // Three little-endian 16-bit readings written at 0x2004; with ReadingCount 4 the
            // fourth slot stays 0, giving { 0x10, 0x120, 0xFFFF, 0 } once the monitor is
            // deactivated.
            DeviceWrites(IntensityMonitorNodeId, 0x2004, 0, 0x10, 0x00, 0x20, 0x01, 0xFF, 0xFF);
            monitor.Active = false;

            Assert.Equal(new[] { 0x10, 0x120, 0xFFFF, 0 }, monitor.GetValues());
        }

        [Fact]
        public void IntensityMonitorIsBuiltWithoutDefaultSettings()
        {
            using (ConfigCopy copy = new ConfigCopy())
            {
                string file = Path.Combine(copy.Folder, "config", "Instrument", "Instrument.config");
                // Renaming the section hides DefaultSettings from the builder, which must still
                // make the monitor.
                File.WriteAllText(file, File.ReadAllText(file).Replace("<Section name=\"DefaultSettings\">", "<Section name=\"UnusedSettings\">"));

                using (InstrumentHardware other = InstrumentHardwareBuilder.MakeHardware(HardwareTestConfig.HardwareId))
                {
                    Assert.NotNull(other.LightIntensityMonitor);
                }
            }
        }

        [Fact]
        public void IntensityMonitorRefusesParameterChangesWhileActive()
        {
            ILightIntensityMonitor monitor = hardware.LightIntensityMonitor;
            int changes = 0;
            EventHandler<LightIntensityMonitorParameterChangedEventArgs> counter = (s, e) => changes++;
            monitor.ParameterChanged += counter;
            // While the monitor is active, the Gain and ReadingCount setters must throw without
            // raising ParameterChanged; after deactivation Gain is still 4.
            monitor.Active = true;
            try
            {
                Assert.Throws<InvalidOperationException>(() => monitor.Gain = 9);
                Assert.Throws<InvalidOperationException>(() => monitor.ReadingCount = 9);
            }
            finally
            {
                monitor.Active = false;
                monitor.ParameterChanged -= counter;
            }
            Assert.Equal(4, monitor.Gain);
            Assert.Equal(0, changes);
        }

        [Fact]
        public void IntensityMonitorSwitchesOnlyItsOwnNode()
        {
            // Objective turret node 0x10 takes its desired position at the index the monitor
            // keeps its enable flag (0x2000); a write to one node must not move the other.
            DTObjectiveTurret turret = (DTObjectiveTurret)hardware.Devices["ObjectiveTurret"];
            int position = turret.GetActualPosition();

            // Switching the monitor on and off writes its enable flag; the pause gives the bus
            // time to deliver any stray write before the turret is checked.
            hardware.LightIntensityMonitor.Active = true;
            hardware.LightIntensityMonitor.Active = false;
            Thread.Sleep(400);

            Assert.Equal(position, turret.GetActualPosition());
        }

        [Fact]
        public void WandReportsTheButtonPressedOnTheRemote()
        {
            IWandDevice wand = hardware.Wands[0];
            WandButtons pressed = WandButtons.None;
            EventHandler<WandButtonPressedEventArgs> handler = (s, e) => pressed = e.Button;
            wand.ButtonPressed += handler;
            try
            {
                // Puts the ZoomUp button byte at 0x2000 of the wand node, from where the driver
                // raises ButtonPressed with it.
                DeviceWrites(WandNodeId, 0x2000, 0, (byte)WandButtons.ZoomUp);
                DeviceJobsTests.WaitFor(() => pressed != WandButtons.None);
            }
            finally
            {
                wand.ButtonPressed -= handler;
                // Clearing the byte after the handler is removed leaves no pressed button for
                // later tests.
                DeviceWrites(WandNodeId, 0x2000, 0, 0);
            }

            Assert.Equal(WandButtons.ZoomUp, pressed);
            Assert.True(wand.Enabled);
        }

        [Fact]
        public void HardwareEventsCollectTheLightLevelAndRingSpotChanges()
        {
            HardwareEventAggregator events = hardware.HardwareEvents;
            ILightLevelController level = hardware.LightSources["Laser"].LightLevelController;
            // The new level and mode are chosen to differ from the current ones so that each
            // setter raises a change event.
            double newLevel = level.LightLevel == 40 ? 60 : 40;
            RingSpotMode newMode = hardware.RingSpotDevice.RingSpotMode == RingSpotMode.Ring ? RingSpotMode.Spot : RingSpotMode.Ring;
            double levelChanged = -1;
            RingSpotMode modeChanged = RingSpotMode.None;
            EventHandler<DoubleValueChangedEventArgs> levelHandler = (s, e) => levelChanged = e.Value;
            EventHandler<RingSpotModeChangedEventArgs> modeHandler = (s, e) => modeChanged = e.Mode;
            events.LightLevelChanged += levelHandler;
            events.RingSpotModeChanged += modeHandler;
            try
            {
                level.LightLevel = newLevel;
                hardware.RingSpotDevice.SetRingSpotMode(newMode);
                // The aggregator relays both changes asynchronously, so the test waits until both
                // have arrived.
                DeviceJobsTests.WaitFor(() => Math.Abs(levelChanged - newLevel) < 0.1 && modeChanged == newMode);
            }
            finally
            {
                events.LightLevelChanged -= levelHandler;
                events.RingSpotModeChanged -= modeHandler;
            }

            Assert.Equal(newLevel, levelChanged, 1);
            Assert.Equal(newMode, modeChanged);
        }

        [Fact]
        public void AlignViewSwitchSelectsTheViewOutputWhenTheViewCameraOpens()
        {
            // Both outputs are set before opening, and opening Camera0 must leave 0x02.
            Bridge.DigitalOutputWrite8(0x03);
            ICamera camera = hardware.AcquisitionSystem.Cameras["Camera0"];
            camera.Open();
            try
            {
                Assert.Equal(0x02, Bridge.DigitalOutputRead8());
            }
            finally
            {
                camera.Close();
                // Closing the camera and clearing the outputs restores the bridge for later tests.
                Bridge.DigitalOutputWrite8(0x00);
            }
        }

        [Fact]
        public void TriggerControllerResetsAndDisablesTheBridgeTrigger()
        {
            ITriggerController trigger = hardware.AcquisitionSystem.TriggerController;
            // The trigger enable bit must already be set in the bridge configuration as read from
            // the device.
            Assert.Equal(BridgeConfiguration.TriggerEnableBit, Bridge.GetBridgeConfigurationFromDevice().ConfigurationRegister & BridgeConfiguration.TriggerEnableBit);
            Bridge.SetBridgeConfiguration(BridgeConfiguration.TriggerEnableBit);
            // A nonzero trigger frame, so that the disable below can be seen to zero it.
            Bridge.SetTriggerFrame(5);

            trigger.EnableTrigger();
            // EnableTrigger must add the reset bit to the enable bit in the configuration
            // register.
            Assert.Equal(BridgeConfiguration.TriggerEnableBit | BridgeConfiguration.TriggerResetBit, Bridge.GetBridgeConfigurationFromDevice().ConfigurationRegister);

            trigger.DisableTrigger();
            Assert.Equal(0u, Bridge.GetTriggerFrame());
        }
    }
}
