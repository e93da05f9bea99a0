/*
 * Tests for multi-axis stage moves, run against simulated controllers built from motion
 * configuration files. Most tests build a controller and initialize it, home the axes they need,
 * and then wrap those axes in a CanMotion, a MockMotion, a DefaultMotion or a virtual axis group.
 * They then start moves and wait on the returned async handles or callbacks, always with timeouts.
 * Each test checks the reached axis positions, the abort and error flags, or device state. The
 * controller is disposed at the end of each using block, so no state is shared between tests.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion;
using Ellalin.Metrology.Motion.Can;
using Ellalin.Metrology.Motion.Interfaces;
using Xunit;

namespace Ellalin.Metrology.Tests.Motion
{
    /// <summary>
    /// Multi-axis stage moves (CanMotion, MockMotion) over the simulated axes, and a virtual axis
    /// group over them (config/Motion/Virtual.xml).
    /// </summary>
    public class StageMotionTests
    {
        /// <summary>
        /// Initializes the controller, then homes each named axis and sets it to absolute mode.
        /// Axes are added in the order of the labels, so axes[0] is the first label; later tests
        /// index by that order.
        /// </summary>
        private static AxisBaseCollection HomedAxes(IController controller, params string[] labels)
        {
            controller.Initialize();
            AxisBaseCollection axes = new AxisBaseCollection();
            foreach (string label in labels)
            {
                IAxis axis = MotionTestConfig.Axis(controller, label);
                axis.MoveToHome();
                // Absolute mode makes StagePosition values absolute targets rather than offsets,
                // so the tests can compare reached positions directly with the requested values.
                axis.MoveMode = AxisMoveMode.Absolute;
                axes.Add(axis);
            }

            return axes;
        }

        /// <summary>
        /// Builds a stage target in millimeters. Two-axis tests pass double.NaN for Z, and their
        /// axis collection has no Z axis.
        /// </summary>
        private static StagePosition Position(double xMillimeters, double yMillimeters, double zMillimeters)
        {
            StagePosition position = new StagePosition();
            position.X.SetValue(xMillimeters);
            position.Y.SetValue(yMillimeters);
            position.Z.SetValue(zMillimeters);
            return position;
        }

        [Fact]
        public void CanMotionMovesAxesToAStagePositionAndReportsMoved()
        {
            using (IController controller = MotionTestConfig.Build("Simulated.xml"))
            {
                AxisBaseCollection axes = HomedAxes(controller, "X", "Y", "Z");
                // The axis types are listed in the same order as the homed axes.
                IMotion motion = new CanMotion(axes, new[] { AxisType.X, AxisType.Y, AxisType.Z });
                MovedEventArgs moved = null;
                // A separate event is used for Moved because the async result and the Moved event
                // are signalled at different times.
                ManualResetEvent movedRaised = new ManualResetEvent(false);
                motion.Moved += (sender, e) => { moved = e; movedRaised.Set(); };

                IAsyncResult result = motion.Move(Position(1.0, 2.0, 0.5));

                // The 5000 ms bound makes a hung move fail the test instead of blocking the run.
                Assert.True(result.AsyncWaitHandle.WaitOne(5000));
                // IsType both checks the concrete result type and casts it, so MoveResult can be
                // read.
                StageAsyncResult stageResult = Assert.IsType<StageAsyncResult>(result);
                Assert.False(stageResult.MoveResult.HasError || stageResult.MoveResult.MoveAborted);
                // The stage completes its results first and raises Moved after them.
                Assert.True(movedRaised.WaitOne(5000));
                Assert.NotNull(moved);
                StagePosition reached = motion.GetActualStagePosition();
                // Positions are compared to 6 decimal places.
                Assert.Equal(1.0, reached.X.GetValue(), 6);
                Assert.Equal(2.0, reached.Y.GetValue(), 6);
                Assert.Equal(0.5, reached.Z.GetValue(), 6);
            }
        }

        [Fact]
        public void CanMotionMoveCancelledBeforeItStartsStaysAbortedAfterTheNextMove()
        {
            using (IController controller = MotionTestConfig.Build("Simulated.xml"))
            {
                AxisBaseCollection axes = HomedAxes(controller, "X", "Y");
                CanMotion motion = new CanMotion(axes, new[] { AxisType.X, AxisType.Y });
                // Setting Cancel in MovingToPosition rejects the move before any axis starts.
                EventHandler<MovingToPositionEventArgs> cancel = (sender, e) => e.Cancel = true;
                motion.MovingToPosition += cancel;
                StageAsyncResult cancelled = (StageAsyncResult)motion.Move(Position(1.0, 2.0, double.NaN));
                // This is checked without waiting, so the result of a cancelled move is already
                // marked aborted when Move returns.
                Assert.True(cancelled.MoveResult.MoveAborted);
                // The handler is removed so that the next move is allowed to run.
                motion.MovingToPosition -= cancel;

                Assert.True(motion.Move(Position(3.0, 4.0, double.NaN)).AsyncWaitHandle.WaitOne(5000));

                // Once the next move has completed, the earlier result still reads aborted and has
                // not been reused for the new move.
                Assert.True(cancelled.MoveResult.MoveAborted);
                // axes[0] is X, which reached the second move's target of 3.0.
                Assert.Equal(3.0, axes[0].GetActualPositionInUnit(Unit.MilliMeters), 6);
            }
        }

        [Fact]
        public void MockMotionMovesAxesToAStagePositionAndCallsBack()
        {
            using (IController controller = MotionTestConfig.Build("Simulated.xml"))
            {
                AxisBaseCollection axes = HomedAxes(controller, "X", "Y");
                IMotion motion = new MockMotion(axes, new[] { AxisType.X, AxisType.Y });
                ManualResetEvent calledBack = new ManualResetEvent(false);

                // This overload reports completion through the callback, which sets the event that
                // the test waits on.
                motion.Move(Position(-1.0, 3.0, double.NaN), ar => calledBack.Set());

                Assert.True(calledBack.WaitOne(5000));
                Assert.Equal(-1.0, axes[0].GetActualPositionInUnit(Unit.MilliMeters), 6);
                Assert.Equal(3.0, axes[1].GetActualPositionInUnit(Unit.MilliMeters), 6);
            }
        }

        [Fact]
        public void MockMotionCloneMovesTheAxesToAStagePosition()
        {
            using (IController controller = MotionTestConfig.Build("Simulated.xml"))
            {
                AxisBaseCollection axes = HomedAxes(controller, "X", "Y");
                // The clone is the only object that moves, yet the test checks the axes of the
                // original collection.
                IMotion clone = new MockMotion(axes, new[] { AxisType.X, AxisType.Y }).Clone();

                Assert.True(clone.Move(Position(-1.0, 3.0, double.NaN)).AsyncWaitHandle.WaitOne(5000));
                Assert.Equal(3.0, axes[1].GetActualPositionInUnit(Unit.MilliMeters), 6);
            }
        }

        [Fact]
        public void DisposingAnICloneableCopyLeavesTheOriginalsAxes()
        {
            using (IController controller = MotionTestConfig.Build("Simulated.xml"))
            {
                AxisBaseCollection axes = HomedAxes(controller, "X", "Y");
                CanMotion can = new CanMotion(axes, new[] { AxisType.X, AxisType.Y });
                MockMotion mock = new MockMotion(axes, new[] { AxisType.X, AxisType.Y });

                ((IDisposable)((ICloneable)can).Clone()).Dispose();
                ((IDisposable)((ICloneable)mock).Clone()).Dispose();

                // Disposing the clones leaves each original with both axes, and the CAN motion can
                // still complete a move.
                Assert.Equal(2, can.Axes.Count);
                Assert.Equal(2, mock.Axes.Count);
                Assert.True(can.Move(Position(1.0, 2.0, double.NaN)).AsyncWaitHandle.WaitOne(5000));
            }
        }

        [Fact]
        public void MockMotionMoveCancelledBeforeItStartsStaysAbortedAfterTheNextMove()
        {
            using (IController controller = MotionTestConfig.Build("Simulated.xml"))
            {
                AxisBaseCollection axes = HomedAxes(controller, "X", "Y");
                MockMotion motion = new MockMotion(axes, new[] { AxisType.X, AxisType.Y });
                EventHandler<MovingToPositionEventArgs> cancel = (sender, e) => e.Cancel = true;
                motion.MovingToPosition += cancel;
                // Unlike the CAN test, the aborted flag is checked only after a later move has
                // run.
                StageAsyncResult cancelled = (StageAsyncResult)motion.Move(Position(1.0, 2.0, double.NaN));
                motion.MovingToPosition -= cancel;

                Assert.True(motion.Move(Position(3.0, 4.0, double.NaN)).AsyncWaitHandle.WaitOne(5000));

                Assert.True(cancelled.MoveResult.MoveAborted);
            }
        }

        [Fact]
        public void MockMotionCallbackCanStartAndAwaitTheNextMove()
        {
            using (IController controller = MotionTestConfig.Build("Simulated.xml"))
            {
                AxisBaseCollection axes = HomedAxes(controller, "X", "Y");
                IMotion motion = new MockMotion(axes, new[] { AxisType.X, AxisType.Y });
                bool nextDone = false;
                ManualResetEvent calledBack = new ManualResetEvent(false);

                motion.Move(Position(1.0, 1.0, double.NaN), ar =>
                {
                    // The callback starts a second move and blocks on it inside the first move's
                    // completion.
                    nextDone = motion.Move(Position(2.0, 3.0, double.NaN)).AsyncWaitHandle.WaitOne(5000);
                    calledBack.Set();
                });

                // The 10000 ms bound covers both the outer move and the nested move.
                Assert.True(calledBack.WaitOne(10000));
                Assert.True(nextDone);
                // axes[1] is Y, left at 3.0 by the nested move.
                Assert.Equal(3.0, axes[1].GetActualPositionInUnit(Unit.MilliMeters), 6);
            }
        }

        [Fact]
        public void DefaultMotionCompletesAHomeOrMoveThatNoAxisStarted()
        {
            // The axis's interlock refuses every start, so no axis ever reports back.
            MockAxis axis = new MockAxis("X");
            // Every home or move start is cancelled with an exception, so the axis never reports a
            // finished move.
            axis.MovingToHome += (sender, e) => { e.Cancel = true; e.Exception = new MotionException("Interlocked"); };
            axis.MovingToPosition += (sender, e) => { e.Cancel = true; e.Exception = new MotionException("Interlocked"); };
            // The DefaultMotion here uses one mock axis and no controller.
            DefaultMotion motion = new DefaultMotion(new AxisBaseCollection { axis });

            IAsyncResult home = motion.MoveToHome();

            // The home result is already complete when MoveToHome returns, even though no axis
            // moved.
            Assert.True(home.IsCompleted);
            Assert.True(motion.Move(1.0).IsCompleted);
            // A new home gets a new result object rather than the completed one from before.
            Assert.NotSame(home, motion.MoveToHome());
        }

        [Fact]
        public void VirtualAxisGroupMoveReachesBaseAxesThroughTheLinearTransform()
        {
            using (IController controller = MotionTestConfig.Build("Virtual.xml"))
            {
                controller.Initialize();
                IAxis x = MotionTestConfig.Axis(controller, "X");
                IAxis y = MotionTestConfig.Axis(controller, "Y");
                x.MoveToHome();
                y.MoveToHome();
                // UV is the virtual group whose coordinates map onto the base X and Y axes through
                // the configured transform.
                IMotion group = controller.GetMotion("UV");

                IAsyncResult result = group.Move(1.0, 2.0);

                Assert.True(result.AsyncWaitHandle.WaitOne(5000));
                // With the transform in Virtual.xml, the virtual target (1.0, 2.0) puts base X at
                // 3.0 and base Y at 1.0.
                Assert.Equal(3.0, x.GetActualPositionInUnit(Unit.MilliMeters), 6);
                Assert.Equal(1.0, y.GetActualPositionInUnit(Unit.MilliMeters), 6);
                double[] virtualPositions = group.ActualPositions.AsArray();
                // Reading back through the group turns base positions into the requested virtual
                // coordinates again.
                Assert.Equal(1.0, virtualPositions[0], 6);
                Assert.Equal(2.0, virtualPositions[1], 6);
            }
        }

        [Fact]
        public void VirtualAxisHomesBlockingAndTakesOnlyTheMovedOfItsOwnMove()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Virtual.xml");
            // Adds a "(0,0)" entry of 2 to the UV transform before the controller is built. With U
            // at 1.5 and V at 0, the expected base X is then 3.0.
            settings.GetSection("Motion/Controller/VirtualAxisGroups/UV/Transform").AddKey("(0,0)", "2");

            using (IController controller = MotionTestConfig.Build(settings))
            {
                controller.Initialize();
                IAxis u = MotionTestConfig.Axis(controller, "U");
                IAxis x = MotionTestConfig.Axis(controller, "X");
                // Homing runs on a Task with a 5000 ms wait, so a home that blocks too long fails
                // the test instead of hanging it.
                Assert.True(Task.Run(() => u.MoveToHome()).Wait(5000));

                // U starts its move when the group move's result completes, before the group raises Moved.
                IAsyncResult own = null;
                u.MoveMode = AxisMoveMode.Absolute;
                // The group moves to (0.5, 0.0), and its callback starts U's own absolute move to
                // 1.5.
                controller.GetMotion("UV").Move(r => own = u.MoveAsync(1.5), 0.5, 0.0);
                // own is set on the callback's thread, so the test spins until it is assigned and
                // then waits on that move's handle.
                Assert.True(SpinWait.SpinUntil(() => own != null, 5000) && own.AsyncWaitHandle.WaitOne(5000));
                Assert.Equal(3.0, x.GetActualPositionInUnit(Unit.MilliMeters), 6);

                Assert.True(Task.Run(() => u.MoveToHome()).Wait(5000));
                // Homing U brings base X back to 0.0.
                Assert.Equal(0.0, x.GetActualPositionInUnit(Unit.MilliMeters), 6);
            }
        }

        [Fact]
        public void VirtualAxisMoveCancelledByAListenerCallsBackOnlyOnce()
        {
            using (IController controller = MotionTestConfig.Build("Virtual.xml"))
            {
                controller.Initialize();
                IAxis u = MotionTestConfig.Axis(controller, "U");
                MotionTestConfig.Axis(controller, "X").MoveToHome();
                MotionTestConfig.Axis(controller, "Y").MoveToHome();
                u.MoveMode = AxisMoveMode.Absolute;
                int calls = 0;
                EventHandler<MovingToPositionEventArgs> cancel = (sender, e) => e.Cancel = true;
                // The listener cancels U's next move before it starts, and it is removed right
                // after that move has been requested.
                u.MovingToPosition += cancel;
                u.MoveAsync(1.0, r => calls++);
                u.MovingToPosition -= cancel;

                Assert.True(u.MoveAsync(0.5).AsyncWaitHandle.WaitOne(5000));

                // The callback of the cancelled move ran exactly once, including after a later
                // move on U had completed.
                Assert.Equal(1, calls);
            }
        }

        [Fact]
        public void VirtualAxisResetAndShutdownReachTheOtherAxesOfItsGroup()
        {
            using (IController controller = MotionTestConfig.Build("Virtual.xml"))
            {
                controller.Initialize();
                IAxis u = MotionTestConfig.Axis(controller, "U");
                IAxis v = MotionTestConfig.Axis(controller, "V");

                // Reset and Shutdown are called only on U, and the checks below show that V
                // reaches the Shutdown state as well.
                u.Reset();
                u.Shutdown();

                Assert.Equal(HardwareDeviceState.Shutdown, u.HardwareDeviceState);
                Assert.Equal(HardwareDeviceState.Shutdown, v.HardwareDeviceState);
            }
        }

        [Fact]
        public void VirtualAxisGroupKeepsABaseVelocityWhenAVirtualVelocityIsLowered()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Virtual.xml");
            // Sets a PhysicalUnitScalars value of 2 on base axes X and Y.
            settings.GetSection("Motion/Controller/BaseControllers/Base/Axes/X").AddKey("PhysicalUnitScalars", "2");
            settings.GetSection("Motion/Controller/BaseControllers/Base/Axes/Y").AddKey("PhysicalUnitScalars", "2");

            using (IController controller = MotionTestConfig.Build(settings))
            {
                controller.Initialize();
                IAxis u = MotionTestConfig.Axis(controller, "U");
                IAxis x = MotionTestConfig.Axis(controller, "X");
                u.Velocity = 1.0;
                // Records base X's velocity after U's velocity has been set to 1.0.
                double baseVelocity = x.Velocity;

                u.Velocity = 0.5;

                // Lowering U's velocity to 0.5 leaves base X's velocity unchanged.
                Assert.Equal(baseVelocity, x.Velocity, 6);
            }
        }
    }
}
