using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Network.Virtual;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Factory;
using Ellalin.Metrology.Motion.Interfaces;
using Xunit;

namespace Ellalin.Metrology.Tests.Motion
{
    /// <summary>
    /// A comotion axis (config/Motion/Comotion.xml) driven through the joystick controller on the
    /// virtual CAN network.
    /// </summary>
    public class ComotionMotionTests
    {
        [Fact]
        public void HomesAndMovesAComotionAxis()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Comotion.xml");
            VirtualCanOpenNetwork network = VirtualCanOpenNetworkFactory.MakeCanOpenNetwork(
                settings.GetSection("Can/Network"), System.IO.Path.GetDirectoryName(MotionTestConfig.Directory));
            HardwareDeviceCollection devices = new HardwareDeviceCollection();
            devices.Add(network);
            foreach (CanNode node in network.Nodes)
            {
                devices.Add(node);
            }

            IController controller = new MotionBuilder().BuildController(settings, devices);
            try
            {
                network.Connect();
                network.Initialize();
                controller.Initialize();

                IAxis z = MotionTestConfig.Axis(controller, "Z");
                Assert.True(z.IsInitialized);
                z.MoveToHome();
                Assert.True(z.IsHomed);
                z.MoveMode = AxisMoveMode.Absolute;
                z.Move(1.5, Unit.MilliMeters);
                Assert.Equal(1.5, z.GetActualPositionInUnit(Unit.MilliMeters), 6);
            }
            finally
            {
                controller.Dispose();
                network.Shutdown();
            }
        }
    }
}
