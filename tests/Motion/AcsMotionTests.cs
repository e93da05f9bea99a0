/*
 * Exercises an ACS motion controller built from the Acs.xml sample. The constructor builds a
 * controller for each test, points it at the AcsCalibration.xml parameter file and initializes it,
 * and xUnit calls Dispose after the test. Tests look axes up by label through MotionTestConfig and
 * cast them to the ACS axis types to reach pin and calibration members. Some tests build a second
 * controller from edited settings to check one configuration key, and dispose it with using.
 * Asynchronous effects such as faults, Moved events and jogs are observed through events, wait
 * handles and short sleeps.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Motion.Acs;
using Ellalin.Metrology.Motion.Interfaces;
using Xunit;

namespace Ellalin.Metrology.Tests.Motion
{
    /// <summary>
    /// Jobs on the ACS configuration (config/Motion/Acs.xml) over the SPIIPLUSCOM450Lib stand-in:
    /// connect and initialize, home and move, lift pins, calibration, and the pendent.
    /// </summary>
    public class AcsMotionTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance for every fact, so each test gets its own controller
        /// and no homing state carries over between tests.
        /// </summary>
        private readonly AcsMotionController controller;

        public AcsMotionTests()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Acs.xml");
            // The parameter file key must be in the settings before Build reads them;
            // UpdateCalibration loads from this file.
            settings.GetSection("Motion/Controller").AddKey("ParameterFileName", MotionTestConfig.PathOf("AcsCalibration.xml"));
            // Build returns null when the controller cannot be made. The cast then yields null,
            // and Initialize throws NullReferenceException.
            this.controller = (AcsMotionController)MotionTestConfig.Build(settings);
            this.controller.Initialize();
        }

        public void Dispose()
        {
            this.controller.Dispose();
        }

        /// <summary>
        /// An unknown label throws ArgumentException from MotionTestConfig.Axis. An axis of another
        /// type throws InvalidCastException.
        /// </summary>
        private AcsAxis Axis(string label)
        {
            return (AcsAxis)MotionTestConfig.Axis(this.controller, label);
        }

        [Fact]
        public void ConnectsHomesAndMovesAnAxis()
        {
            Assert.True(this.controller.IsInitialized);
            AcsAxis x = this.Axis("X");
            // X starts unhomed after Initialize.
            Assert.False(x.IsHomed);

            x.MoveToHome();
            Assert.True(x.IsHomed);
            // After homing, X reads position 0 to six decimals.
            Assert.Equal(0.0, x.ActualPosition, 6);

            x.MoveMode = AxisMoveMode.Absolute;
            x.Move(1.25, Unit.MilliMeters);
            // An absolute move of 1.25 mm reads back as 1250 µm (1 mm = 1000 µm).
            Assert.Equal(1250.0, x.GetActualPositionInUnit(Unit.MicroMeters), 6);

            x.MoveMode = AxisMoveMode.Relative;
            x.Move(-250.0, Unit.MicroMeters);
            // In relative mode, 1.25 mm plus −250 µm gives 1.0 mm commanded.
            Assert.Equal(1.0, x.GetCommandedPositionInUnit(Unit.MilliMeters), 6);
        }

        [Fact]
        public void RefusesAbsoluteMoveBeforeHomeAndOutsideLimits()
        {
            AcsAxis y = this.Axis("Y");
            y.MoveMode = AxisMoveMode.Absolute;
            // An absolute target needs a known reference, so the unhomed axis refuses the move
            // with MotionAxisNotHomedException.
            Assert.Throws<MotionAxisNotHomedException>(() => y.Move(10.0, Unit.MicroMeters));

            y.MoveToHome();
            // The refusal comes before any motion, so the axis stays at home (0). The −40 mm
            // target on the next line is accepted and reached.
            Assert.Throws<ArgumentOutOfRangeException>(() => y.Move(60.0, Unit.MilliMeters));
            Assert.Equal(0.0, y.ActualPosition, 6);
            y.Move(-40.0, Unit.MilliMeters);
            Assert.Equal(-40.0, y.GetActualPositionInUnit(Unit.MilliMeters), 6);
        }

        [Fact]
        public void ControllerRefusesAMoveBeyondItsSoftwareLimitWithTheFault()
        {
            // Unhomed, a relative move has no known destination, so only the controller's SRLIMIT bounds it.
            AcsAxis y = this.Axis("Y");
            y.MoveMode = AxisMoveMode.Relative;
            ManualResetEvent faulted = new ManualResetEvent(false);
            // The event is set only for the positive software limit fault, so other faults raised
            // on the way do not end the wait.
            y.Fault += (sender, e) => { if (e.Fault == Fault.PositiveSoftwareTravelLimit) faulted.Set(); };

            // Unhomed, this 1500 mm relative move gets past the axis's own checks and is stopped
            // by the controller.
            y.Move(1500.0, Unit.MilliMeters);

            // The fault arrives asynchronously, so the test waits up to 5 s for it.
            Assert.True(faulted.WaitOne(5000));
            Assert.Contains(Fault.PositiveSoftwareTravelLimit, y.Faults);
            Assert.False(y.IsMoving);
        }

        [Fact]
        public void MoveRefusedByTheControllerIsReportedOnceAndAJogAfterItReportsNoMove()
        {
            AcsAxis y = this.Axis("Y");
            y.MoveMode = AxisMoveMode.Relative;
            List<MovedEventArgs> moved = new List<MovedEventArgs>();
            // Moved may be raised on another thread, so the list is locked both when adding and
            // when reading.
            y.Moved += (sender, e) => { lock (moved) moved.Add(e); };

            // This is the same refused move as in the fault test, followed by a 2 mm/s jog that is
            // halted after 200 ms.
            y.Move(1500.0, Unit.MilliMeters);
            y.MoveAtVelocity(2.0, Unit.MilliMetersPerSecond);
            Thread.Sleep(200);
            y.Halt();
            // The sleep gives late Moved events time to arrive before they are counted. Exactly
            // one event is expected, carrying HasError.
            Thread.Sleep(500);

            lock (moved)
            {
                Assert.True(Assert.Single(moved).HasError);
            }
            Assert.False(y.IsMoving);
        }

        [Fact]
        public void VelocityAndAccelerationAreSetInMillimetersAndAJogMoves()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Acs.xml");
            // The unit key used here is DefaultVelocityUnits. The test expects 3 mm/s to read
            // back.
            settings.GetSection("Motion/Controller/Axes/X").AddKey("DefaultVelocity", "3");
            settings.GetSection("Motion/Controller/Axes/X").AddKey("DefaultVelocityUnits", "MilliMetersPerSecond");

            using (AcsMotionController other = (AcsMotionController)MotionTestConfig.Build(settings))
            {
                other.Initialize();
                AcsAxis x = (AcsAxis)MotionTestConfig.Axis(other, "X");
                Assert.Equal(3.0, x.GetVelocityInUnit(Unit.MilliMetersPerSecond), 6);
                x.SetVelocity(0.6, Unit.MilliMetersPerSecond);
                x.SetAcceleration(50.0, Unit.MilliMetersPerSec2);
                // 0.6 mm/s = 600 µm/s and 50 mm/s² = 50000 µm/s².
                Assert.Equal(600.0, x.GetVelocityInUnit(Unit.MicroMetersPerSecond), 6);
                Assert.Equal(50000.0, x.GetAccelerationInUnit(Unit.MicroMetersPerSec2), 6);

                x.MoveToHome();
                // 2 mm/s for 200 ms is 0.4 mm. The 0.2–2.0 mm range leaves room for ramping and
                // thread timing.
                x.MoveAtVelocity(2.0, Unit.MilliMetersPerSecond);
                Thread.Sleep(200);
                x.Halt();
                Assert.InRange(x.GetActualPositionInUnit(Unit.MilliMeters), 0.2, 2.0);
            }
        }

        [Fact]
        public void LiftsLowersAndPartiallyLiftsPins()
        {
            // Each pin command returns an AcsLiftPinError and updates AxisPinState.
            AcsLiftPinAxis pins = (AcsLiftPinAxis)this.Axis("Pins");
            pins.MoveToHome();

            Assert.Equal(AcsLiftPinError.None, pins.LiftPins());
            Assert.Equal(AcsAxisPinState.Raised, pins.AxisPinState);
            Assert.Equal(AcsLiftPinError.None, pins.PartialLiftPins());
            Assert.Equal(AcsAxisPinState.Midpoint, pins.AxisPinState);
            // After lowering, the pin axis reads 50.0 in its own units. The LiftPins that follows
            // checks that the cycle can be repeated.
            Assert.Equal(AcsLiftPinError.None, pins.LowerPins());
            Assert.Equal(AcsAxisPinState.Lowered, pins.AxisPinState);
            Assert.Equal(50.0, pins.ActualPosition, 6);
            Assert.Equal(AcsLiftPinError.None, pins.LiftPins());
        }

        [Fact]
        public void PinsReportedByTheirSwitchesStayAtTheMidpointWithinTheirWindow()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Acs.xml");
            // With this key false, pin state comes from the pins' switches instead of from
            // position.
            settings.GetSection("Motion/Controller/Axes/Pins").AddKey("PositionDefinesLiftPinState", "false");

            using (AcsMotionController other = (AcsMotionController)MotionTestConfig.Build(settings))
            {
                other.Initialize();
                AcsLiftPinAxis pins = (AcsLiftPinAxis)MotionTestConfig.Axis(other, "Pins");
                pins.MoveToHome();
                Assert.Equal(AcsLiftPinError.None, pins.PartialLiftPins());
                Assert.Equal(AcsAxisPinState.Midpoint, pins.AxisPinState);

                // The reported position settles half a count off the partial-up position.
                pins.MoveMode = AxisMoveMode.Relative;
                // The move has no unit, so it uses the axis's own units. The expected −999.5
                // implies a partial-up position of −1000.
                pins.Move(0.5);
                Thread.Sleep(200);

                Assert.Equal(-999.5, pins.ActualPosition, 6);
                // The half-count offset is inside the switch window, so the state stays Midpoint.
                Assert.Equal(AcsAxisPinState.Midpoint, pins.AxisPinState);
            }
        }

        [Fact]
        public void UpdateCalibrationLoadsHomeIndexPositionsAndClearsTheHome()
        {
            AcsAxis x = this.Axis("X");
            x.MoveToHome();
            Assert.True(x.IsHomed);

            // Three results are expected. The first describes an axis whose home index position
            // changed; its home is cleared, so X must be homed again.
            IList<AcsAxisCalibrationResult> results = this.controller.UpdateCalibration();

            Assert.Equal(3, results.Count);
            Assert.True(results[0].HomePositionsDifferent);
            Assert.True(results[0].HomeCleared);
            Assert.False(x.IsHomed);
            Assert.Equal(12.5, x.Calibration.HomeIndexPosition);
            Assert.Equal(-3.0, this.Axis("Y").Calibration.HomeIndexPosition);
            // Pins gets no calibration, so its Calibration stays null.
            Assert.Null(this.Axis("Pins").Calibration);
        }

        [Fact]
        public void EnablingThePendentEnablesEachAxisJoystick()
        {
            IPendent pendent = this.controller.Pendent;
            Assert.NotNull(pendent);
            Assert.Equal(3, pendent.Axes.Count);
            Assert.False(pendent.IsEnabled);
            bool changed = false;
            // The assertion comes straight after the setter, so the handler is expected to run
            // synchronously and record NewValue.
            pendent.EnableChanged += (sender, e) => changed = e.NewValue;

            pendent.IsEnabled = true;

            Assert.True(changed);
            foreach (IPendentAxis axis in pendent.Axes)
            {
                Assert.True(axis.IsEnabled);
                // Each pendent axis holds the same axis object that the controller returns for
                // that label.
                Assert.Same(MotionTestConfig.Axis(this.controller, axis.MotionAxis.Label), axis.MotionAxis);
            }
        }
    }
}
