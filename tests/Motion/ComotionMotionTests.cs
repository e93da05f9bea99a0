/*
 * Tests a Z axis of the comotion type over a virtual CAN network. Each test builds a fresh network
 * and controller from Comotion.xml, sometimes with one key added. RunOnAxis does the setup in the
 * same order as the CAN tests and passes Z, and in one overload the network, to the test body.
 * Whatever the body does, RunOnAxis disposes the controller and shuts down the network in finally.
 * Tests cover homing and moves, limit checks on relative moves, motor scaling, and reading a
 * decimal key under a culture that uses comma decimals.
 */
using System;
using System.Globalization;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS402;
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
        /// <summary>
        /// For bodies that do not need the network; the network argument is dropped.
        /// </summary>
        private static void RunOnAxis(ConfigurationSettings settings, Action<IAxis> job)
        {
            RunOnAxis(settings, (z, network) => job(z));
        }

        private static void RunOnAxis(ConfigurationSettings settings, Action<IAxis, VirtualCanOpenNetwork> job)
        {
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
                // If Z is missing, the lookup throws ArgumentException, and the finally block
                // still cleans up.
                job(MotionTestConfig.Axis(controller, "Z"), network);
            }
            finally
            {
                controller.Dispose();
                network.Shutdown();
            }
        }

        [Fact]
        public void HomesAndMovesAComotionAxis()
        {
            RunOnAxis(MotionTestConfig.Load("Comotion.xml"), z =>
            {
                Assert.True(z.IsInitialized);
                z.MoveToHome();
                Assert.True(z.IsHomed);
                z.MoveMode = AxisMoveMode.Absolute;
                z.Move(1.5, Unit.MilliMeters);
                Assert.Equal(1.5, z.GetActualPositionInUnit(Unit.MilliMeters), 6);
            });
        }

        [Fact]
        public void RelativeMoveIsCheckedAgainstTheLimitsByWhereItEnds()
        {
            // Travel from 2 to 25 mm: a 1 mm step from 3 mm ends at 4 mm, within it.
            ConfigurationSettings settings = MotionTestConfig.Load("Comotion.xml");
            // Only the lower limit is added. The 1 mm step is itself below 2 mm, so the move
            // passes only if its destination, 3 + 1 = 4 mm, is what gets checked.
            settings.GetSection("Motion/Controller/Axes/Z").AddKey("PositionLowerLimit", "2");

            RunOnAxis(settings, z =>
            {
                z.MoveToHome();
                z.MoveMode = AxisMoveMode.Absolute;
                z.Move(3.0, Unit.MilliMeters);
                z.MoveMode = AxisMoveMode.Relative;
                z.Move(1.0, Unit.MilliMeters);
                Assert.Equal(4.0, z.GetActualPositionInUnit(Unit.MilliMeters), 6);
            });
        }

        [Fact]
        public void AbsoluteMoveAfterAFirstMoveReachesItsTargetWithAMotorScaleOtherThanOne()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Comotion.xml");
            // With a motor scalar of 0.5, both absolute targets must be reached exactly; the
            // second starts from 875 µm, not from home.
            settings.GetSection("Motion/Controller/Axes/Z").AddKey("MotorScalars", "0.5");

            RunOnAxis(settings, z =>
            {
                z.MoveToHome();
                z.MoveMode = AxisMoveMode.Absolute;
                z.Move(875.0, Unit.MicroMeters);
                Assert.Equal(875.0, z.GetActualPositionInUnit(Unit.MicroMeters), 6);
                z.Move(4.2, Unit.MilliMeters);
                Assert.Equal(4.2, z.GetActualPositionInUnit(Unit.MilliMeters), 6);
            });
        }

        [Fact]
        public void DecimalScalarIsReadTheSameUnderACommaDecimalCulture()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Comotion.xml");
            settings.GetSection("Motion/Controller/Axes/Z").AddKey("MotorScalars", "0.5");
            // Saves the thread's culture so that finally can restore it and later code on this
            // thread parses numbers as before.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so reading "0.5" with that culture
            // would not give 0.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                RunOnAxis(settings, (z, network) =>
                {
                    z.MoveToHome();
                    z.MoveMode = AxisMoveMode.Absolute;
                    // 875 µm at 0.5 µm per count is 875 / 0.5 = 1750 counts, read straight from
                    // the DriveX node.
                    z.Move(875.0, Unit.MicroMeters);
                    // One drive count is 0.5 micrometer.
                    Assert.Equal(1750, ((DS402Device)network.GetCanNode("DriveX")).Position);
                });
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
