/*
 * Tests the simulated controller built from Simulated.xml. The field initializer builds one
 * controller per test instance, and Dispose releases it. HomedAxis initializes the controller,
 * finds an axis and homes it, which is the usual start for move tests. Tests cover coordinate
 * systems stacked on an axis with their zero and inversion, and unit conversion for positions,
 * velocities and accelerations. They also cover default velocity keys and how Halt and Dispose end
 * moves in progress as aborted.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Motion;
using Ellalin.Metrology.Motion.Interfaces;
using Xunit;

namespace Ellalin.Metrology.Tests.Motion
{
    /// <summary>
    /// Jobs on the simulated motion configuration (config/Motion/Simulated.xml): build and
    /// initialize, moves read back through coordinate systems, velocity and acceleration, homing
    /// and halting.
    /// </summary>
    public class SimulatedMotionTests : IDisposable
    {
        /// <summary>
        /// Built but not initialized; tests that need initialization call Initialize or HomedAxis.
        /// </summary>
        private readonly IController controller = MotionTestConfig.Build("Simulated.xml");

        public void Dispose()
        {
            this.controller.Dispose();
        }

        private IAxis Axis(string label)
        {
            return MotionTestConfig.Axis(this.controller, label);
        }

        private IAxis HomedAxis(string label)
        {
            this.controller.Initialize();
            IAxis axis = this.Axis(label);
            axis.MoveToHome();
            return axis;
        }

        [Fact]
        public void BuildsAxesWithStackedCoordinateSystemsAndInitializes()
        {
            // Axis count and Y's DeviceId are checked before Initialize, so both must be set when
            // the controller is built.
            Assert.Equal(3, this.controller.Axes.Count);
            IAxis z = this.Axis("Z");
            IAxisCoordinateSystem stage = MotionTestConfig.CoordinateSystem(z, "StageZ");
            IAxisCoordinateSystem focus = MotionTestConfig.CoordinateSystem(z, "FocusZ");
            // FocusZ is built on StageZ, and both belong to axis Z.
            Assert.Same(stage, focus.BaseCoordinateSystem);
            Assert.Same(z, focus.Axis);
            Assert.Equal(0x11, this.Axis("Y").DeviceId);

            this.controller.Initialize();

            Assert.True(this.controller.IsInitialized);
            Assert.True(z.IsInitialized && stage.IsInitialized && focus.IsInitialized);
        }

        [Fact]
        public void MovesAbsoluteAndRelativeAndReadsBackInCoordinateSystemUnits()
        {
            IAxis x = this.HomedAxis("X");
            IAxisCoordinateSystem stageX = MotionTestConfig.CoordinateSystem(x, "StageX");

            x.MoveMode = AxisMoveMode.Absolute;
            x.Move(1.5, Unit.MilliMeters);
            Assert.Equal(1500.0, stageX.GetActualPositionInUnit(Unit.MicroMeters), 6);

            x.MoveMode = AxisMoveMode.Relative;
            // MoveAsync returns at once; the wait handle signals completion within up to 5 s.
            IAsyncResult relative = x.MoveAsync(0.25, Unit.MilliMeters);
            Assert.True(relative.AsyncWaitHandle.WaitOne(5000));
            // 1.5 + 0.25 = 1.75 mm.
            Assert.Equal(1.75, x.GetActualPositionInUnit(Unit.MilliMeters), 6);

            stageX.MoveMode = AxisMoveMode.Absolute;
            IAsyncResult throughCs = stageX.MoveAsync(500.0, Unit.MicroMeters);
            Assert.True(throughCs.AsyncWaitHandle.WaitOne(5000));
            // 500 µm absolute in StageX puts the axis at 0.5 mm; with the 1500 µm reading above,
            // StageX shares the axis's zero and direction.
            Assert.Equal(0.5, x.GetActualPositionInUnit(Unit.MilliMeters), 6);
        }

        [Fact]
        public void InvertedCoordinateSystemMapsAxisPositionsAroundItsZero()
        {
            IAxis z = this.HomedAxis("Z");
            z.MoveMode = AxisMoveMode.Absolute;
            z.Move(0.25, Unit.MilliMeters);

            IAxisCoordinateSystem stageZ = MotionTestConfig.CoordinateSystem(z, "StageZ");
            IAxisCoordinateSystem focusZ = MotionTestConfig.CoordinateSystem(z, "FocusZ");
            // StageZ reads 1.0 mm minus the axis position: 1.0 − 0.25 = 0.75 mm. FocusZ reads the
            // same 750 µm.
            Assert.Equal(0.75, stageZ.GetActualPositionInUnit(Unit.MilliMeters), 6);
            Assert.Equal(750.0, focusZ.GetActualPositionInUnit(Unit.MicroMeters), 6);
        }

        [Fact]
        public void CoordinateSystemZeroAppliesToPositionsNotToDistancesOrErrors()
        {
            IAxis z = this.HomedAxis("Z");
            IAxisCoordinateSystem stageZ = MotionTestConfig.CoordinateSystem(z, "StageZ");
            // At home the StageZ error is 0, so the 1 mm zero is not added to errors.
            Assert.Equal(0.0, stageZ.PositionError, 6);

            stageZ.MoveMode = AxisMoveMode.Relative;
            // +0.25 mm in StageZ moves the axis −0.25 mm: distances are only inverted. StageZ then
            // reads 1.0 − (−0.25) = 1.25 mm.
            stageZ.Move(0.25, Unit.MilliMeters);
            Assert.Equal(-0.25, z.GetActualPositionInUnit(Unit.MilliMeters), 6);
            Assert.Equal(1.25, stageZ.GetActualPositionInUnit(Unit.MilliMeters), 6);
        }

        [Fact]
        public void SetsAndReadsVelocityAndAccelerationInOtherUnits()
        {
            IAxis y = this.HomedAxis("Y");

            y.SetVelocity(2.0, Unit.MilliMetersPerSecond);
            y.SetAcceleration(20.0, Unit.MilliMetersPerSec2);

            Assert.Equal(2000.0, y.GetVelocityInUnit(Unit.MicroMetersPerSecond), 6);
            // 2 mm/s = 2000 µm/s and 20 mm/s² = 20000 µm/s².
            Assert.Equal(20000.0, y.GetAccelerationInUnit(Unit.MicroMetersPerSec2), 6);
        }

        [Fact]
        public void DefaultVelocityWithoutItsUnitKeyTakesThePhysicalVelocityUnit()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Simulated.xml");
            // With no unit key, 0.25 reading back as 250 µm/s means the physical velocity unit
            // here is mm/s.
            settings.GetSection("Motion/Controller/Axes/Y").AddKey("DefaultVelocity", "0.25");

            using (IController other = MotionTestConfig.Build(settings))
            {
                // Build returns null on failure, so this is checked before the axis lookup.
                Assert.NotNull(other);
                Assert.Equal(250.0, MotionTestConfig.Axis(other, "Y").GetVelocityInUnit(Unit.MicroMetersPerSecond), 6);
            }
        }

        [Fact]
        public void DefaultVelocityTakesTheUnitOfItsUnitKey()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Simulated.xml");
            settings.GetSection("Motion/Controller/Axes/Y").AddKey("DefaultVelocity", "250");
            settings.GetSection("Motion/Controller/Axes/Y").AddKey("DefaultVelocityUnit", "MicroMetersPerSecond");

            using (IController other = MotionTestConfig.Build(settings))
            {
                // 250 µm/s = 0.25 mm/s.
                Assert.Equal(0.25, MotionTestConfig.Axis(other, "Y").GetVelocityInUnit(Unit.MilliMetersPerSecond), 6);
            }
        }

        [Fact]
        public void HomesToZeroAndHaltAbortsAMove()
        {
            IAxis x = this.Axis("X");
            this.controller.Initialize();
            Assert.False(x.IsHomed);

            // A halted home or move completes its result as aborted and calls back.
            ManualResetEvent calledBack = new ManualResetEvent(false);
            // Halt follows at once; the callback sets the event when the home's result completes.
            IAsyncResult home = x.MoveToHomeAsync(r => calledBack.Set());
            x.Halt();
            Assert.True(calledBack.WaitOne(5000));
            Assert.True(((AxisAsyncResult)home).MoveResult.MoveAborted);
            // The aborted home leaves the axis unhomed.
            Assert.False(x.IsHomed);

            x.MoveToHome();
            Assert.True(x.IsHomed);
            Assert.Equal(0.0, x.GetActualPositionInUnit(Unit.MilliMeters), 6);

            List<MovedEventArgs> moved = new List<MovedEventArgs>();
            ManualResetEvent stopped = new ManualResetEvent(false);
            x.Moved += (sender, e) => moved.Add(e);
            x.NotMoving += (sender, e) => stopped.Set();
            x.MoveMode = AxisMoveMode.Absolute;
            IAsyncResult move = x.MoveAsync(10.0, Unit.MilliMeters);
            x.Halt();

            // This is checked without waiting, so the aborted Moved event must already be raised
            // when Halt returns.
            Assert.Contains(moved, e => e.MoveAborted);
            Assert.True(move.AsyncWaitHandle.WaitOne(5000));
            Assert.True(((AxisAsyncResult)move).MoveResult.MoveAborted);
            Assert.True(stopped.WaitOne(5000));
            // Halted straight away, the 10 mm move leaves the axis at 0.
            Assert.Equal(0.0, x.GetActualPositionInUnit(Unit.MilliMeters), 6);
        }

        [Fact]
        public void DisposeDuringAMoveEndsItAsAborted()
        {
            IAxis x = this.HomedAxis("X");
            x.MoveMode = AxisMoveMode.Absolute;
            IAsyncResult move = x.MoveAsync(10.0, Unit.MilliMeters);

            // Only the axis is disposed here. Its pending move must still complete, marked as
            // aborted.
            x.Dispose();

            Assert.True(move.AsyncWaitHandle.WaitOne(5000));
            Assert.True(((AxisAsyncResult)move).MoveResult.MoveAborted);
        }
    }
}
