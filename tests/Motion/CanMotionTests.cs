/*
 * Runs motion tests over a virtual CAN network. The constructor builds the network from the
 * Can/Network section of Can.xml and collects the network and each of its nodes into a device
 * collection. It hands that collection to MotionBuilder, so the controller is built with those
 * devices available. The order is: build the controller, connect and initialize the network, then
 * initialize the controller. Dispose disposes the controller before shutting the network down.
 * Tests inject bus traffic, emergency messages and SDO writes, through the VirtualCanInterface.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network.Virtual;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Factory;
using Ellalin.Metrology.Motion.Interfaces;
using Xunit;

namespace Ellalin.Metrology.Tests.Motion
{
    /// <summary>
    /// CAN axes (config/Motion/Can.xml) on the virtual CAN network, whose drives are answered by
    /// the DS402 drive stand-in.
    /// </summary>
    public class CanMotionTests : IDisposable
    {
        private readonly VirtualCanOpenNetwork network;
        private readonly IController controller;

        public CanMotionTests()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Can.xml");
            // The second argument is the parent directory of config/Motion, which becomes the
            // factory's base directory.
            this.network = VirtualCanOpenNetworkFactory.MakeCanOpenNetwork(
                settings.GetSection("Can/Network"), System.IO.Path.GetDirectoryName(MotionTestConfig.Directory));
            HardwareDeviceCollection devices = new HardwareDeviceCollection();
            devices.Add(this.network);
            // Every node on the network is added alongside the network itself.
            foreach (CanNode node in this.network.Nodes)
            {
                devices.Add(node);
            }

            this.controller = new MotionBuilder().BuildController(settings, devices);
            this.network.Connect();
            this.network.Initialize();
            this.controller.Initialize();
        }

        public void Dispose()
        {
            this.controller.Dispose();
            this.network.Shutdown();
        }

        [Fact]
        public void HomesAndMovesADs402AxisReadBackThroughItsCoordinateSystem()
        {
            IAxis x = MotionTestConfig.Axis(this.controller, "X");
            Assert.True(x.IsInitialized);
            Assert.False(x.IsHomed);

            x.MoveToHome();
            Assert.True(x.IsHomed);

            x.MoveMode = AxisMoveMode.Absolute;
            x.Move(1.5, Unit.MilliMeters);
            // StageX is read in micrometers and compared to three decimals here, not six.
            IAxisCoordinateSystem stageX = MotionTestConfig.CoordinateSystem(x, "StageX");
            Assert.Equal(1500.0, stageX.GetActualPositionInUnit(Unit.MicroMeters), 3);

            // The axis is still in absolute mode, so this goes back from 1.5 mm to 1.0 mm. The
            // handle signals when the move is done.
            IAsyncResult result = x.MoveAsync(1.0, Unit.MilliMeters);
            Assert.True(result.AsyncWaitHandle.WaitOne(5000));
            Assert.Equal(1.0, x.GetActualPositionInUnit(Unit.MilliMeters), 6);

            // A relative move goes the distance from where the axis stands.
            x.MoveMode = AxisMoveMode.Relative;
            MovingToPositionEventArgs announced = null;
            // Keeps the last MovingToPosition event raised by the move that follows.
            x.MovingToPosition += (sender, e) => announced = e;
            x.Move(0.25, Unit.MilliMeters);
            // From 1.0 mm, a 0.25 mm step announces a target of 1250 and a distance of 250, both
            // in µm, and ends at 1.25 mm.
            Assert.Equal(1250.0, announced.Position, 6);
            Assert.Equal(250.0, announced.Distance, 6);
            Assert.Equal(1.25, x.GetActualPositionInUnit(Unit.MilliMeters), 6);
        }

        [Fact]
        public void OnlyTheInternalEmergencyCodeClearsTheHomedFlag()
        {
            IAxis x = MotionTestConfig.Axis(this.controller, "X");
            x.MoveToHome();
            x.MoveMode = AxisMoveMode.Absolute;
            x.Move(1.0, Unit.MilliMeters);
            // The virtual interface lets the test inject an emergency message as though a drive
            // had sent it.
            VirtualCanInterface bus = (VirtualCanInterface)this.network.CanInterface;

            // 0x3130 has every bit of 0x3120 set, but is another error.
            bus.GenerateEmergencyMessage(new CanEmergencyMsg(0x3130, 0x01, new byte[5], 0x30));
            // The other code leaves homing alone. Only the exact code unhomes the axis.
            Assert.True(x.IsHomed);

            bus.GenerateEmergencyMessage(new CanEmergencyMsg(0x3120, 0x01, new byte[5], 0x30));
            Assert.False(x.IsHomed);
        }

        [Fact]
        public void JoystickControlModeSwitchReachesThePendentButtonHandler()
        {
            IPendent pendent = this.controller.Pendent;
            Assert.NotNull(pendent);
            IPendentButton xyz = null;
            foreach (IPendentButton button in pendent.Buttons)
            {
                // If several buttons share the label, the last one wins. If none matches, xyz
                // stays null and the assert below catches it.
                if (button.Label == "X-Y-Z")
                {
                    xyz = button;
                }
            }

            Assert.NotNull(xyz);
            // The button and each of its joystick buttons are enabled before state changes are
            // watched.
            xyz.IsEnabled = true;
            foreach (IJoystickButton joystickButton in xyz.JoystickButtons)
            {
                joystickButton.IsEnabled = true;
            }

            List<bool> states = new List<bool>();
            // Records each Pressed value in order.
            xyz.StateChanged += (sender, e) => states.Add(e.Pressed);

            // The joystick reports its control-mode switch in its manufacturer status (0x1002, with
            // the host-control flag, 0x8000, set): Focus, then X-Y-Z.
            this.SwitchJoystickTo(Joystick.ControlMode.Focus);
            this.SwitchJoystickTo(Joystick.ControlMode.XYZ);

            // Switching to Focus reports X-Y-Z as released, and switching back reports it pressed:
            // exactly two changes.
            Assert.Equal(new[] { false, true }, states.ToArray());
            Assert.True(xyz.Pressed);
        }

        [Fact]
        public void OnlyTheButtonOfTheJoysticksControlModeStartsPressed()
        {
            // The joystick starts in X-Y-Z.
            foreach (IPendentButton button in this.controller.Pendent.Buttons)
            {
                if (button.Label == "X-Y-Z" || button.Label == "Focus")
                {
                    // Of the two control-mode buttons, X-Y-Z must start pressed and Focus must
                    // not.
                    Assert.Equal(button.Label == "X-Y-Z", button.Pressed);
                }
            }
        }

        private void SwitchJoystickTo(Joystick.ControlMode mode)
        {
            // The node named Joystick is cast to its device type to get the NodeId for the SDO
            // write to its status object.
            Joystick joystick = (Joystick)this.network.GetCanNode("Joystick");
            ((VirtualCanInterface)this.network.CanInterface).SdoWrite(
                new Sdo(joystick.NodeId, 0x1002, 0, BitConverter.GetBytes((uint)mode | 0x8000u)));
            // After the write, the test reads the status with GetStatus(true) and expects the
            // change to reach the pendent buttons.
            joystick.GetStatus(true);
        }
    }
}
