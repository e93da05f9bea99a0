/*
 * Runs a CANopen DS402 drive through its homing procedure and reports when it ends, based on
 * statusword and controlword change events from the device. Activate puts the device in homing
 * mode, enables operation if needed and subscribes both handlers; Deactivate unsubscribes them.
 * MoveToHomeAsync writes the configured homing method and clears and then sets the EndOfHome
 * controlword bit. It then blocks state changes and marks the axis as moving. A handler that sees
 * homing finish, fail or halt lifts the block, clears the moving flag and calls OnAfterMove.
 * Position, velocity and MoveMode requests first switch the axis to a profile state.
 */
using System;
using System.Globalization;
using System.Threading;

using Ellalin.Metrology.Can.CiA;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// CAN axis operations when axis is in Homing Mode
    /// </summary>
    public class HomingState : CanAxisState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HomingState));

        /// <summary>
        /// Captured once from the current culture at construction and used only to format numbers
        /// in debug log messages.
        /// </summary>
        private NumberFormatInfo numberFormatInfo;
        /// <summary>
        /// False from the start of a homing move until one of the change handlers sees it end.
        /// While it is false, Deactivate throws and CanChangeState reports false.
        /// </summary>
        private bool allowStateChange;
        /// <summary>
        /// The same delegate instances are added in Activate and removed in Deactivate.
        /// </summary>
        private EventHandler<StatuswordChangedEventArgs> statuswordChangedHandler;
        private EventHandler<ControlwordChangedEventArgs> controlwordChangedHandler;

        internal HomingState(CanAxis axis)
            : base(axis)
        {
            this.numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
            Axis.IsMoving = false;
            this.allowStateChange = true;
            this.statuswordChangedHandler = new EventHandler<StatuswordChangedEventArgs>(this.OnAxisStatuswordChanged);
            this.controlwordChangedHandler = new EventHandler<ControlwordChangedEventArgs>(this.OnAxisControlwordChanged);
        }

        internal override void Activate(bool isHomed)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " Activate");
            }

            // The mode is written only when the displayed mode differs, so re-activating an axis
            // already in homing mode sends no mode command.
            if (Axis.ds402Device.ModesOfOperationDisplay != ModesOfOperation.HomingMode)
            {
                Axis.ds402Device.SetModeOfOperation(ModesOfOperation.HomingMode);
            }

            if (Axis.ds402Device.State != DeviceState.OperationEnabled)
            {
                // The four bits together form the DS402 enable-operation command. The bits are
                // written only when the device is not already in OperationEnabled.
                Axis.ds402Device.SetControlword((ushort)(Controlword.SwitchOn | Controlword.EnableVoltage | Controlword.QuickStop | Controlword.EnableOperation));
            }

            Axis.ds402Device.StatuswordChanged += this.statuswordChangedHandler;
            Axis.ds402Device.ControlwordChanged += this.controlwordChangedHandler;
        }

        internal override void Deactivate()
        {
            // Refuses to leave the state while a homing move started by MoveToHomeAsync is still
            // in progress; the handlers stay subscribed in that case.
            if (!this.allowStateChange)
            {
                throw new MotionException("Unable to deactivate the home state.");
            }

            Axis.ds402Device.StatuswordChanged -= this.statuswordChangedHandler;
            Axis.ds402Device.ControlwordChanged -= this.controlwordChangedHandler;
        }

        internal override void Halt()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " - Halt");
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " Halting device.");
            }

            Axis.ds402Device.Halt();   

            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " Clearing halt bit.");
            }

            // Removes only the Halt bit from the device's current controlword and keeps every
            // other bit, so the enable bits set in Activate stay in place.
            ushort controlword = (ushort)(Axis.ds402Device.Controlword & ~(ushort)Controlword.Halt);
            Axis.ds402Device.SetControlword(controlword);
        }

        internal override void Move(int position)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " Move: " + position.ToString(this.numberFormatInfo));
            }

            // Switches to the profile-position state before re-issuing the move through the axis.
            Axis.ChangeState(Axis.ProfilePositionState);
            Axis.Move(position);
        }

        internal override IAsyncResult MoveAsync(int position, AsyncCallback callback)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " MoveAsync: " + position.ToString(this.numberFormatInfo));
            }

            Axis.ChangeState(Axis.ProfilePositionState);
            return Axis.MoveAsync(position, callback);
        }

        internal override void MoveAtVelocity(int velocity)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " MoveAtVelocity: " + velocity.ToString(this.numberFormatInfo));
            }

            // A velocity move also leaves homing mode, this time for the profile-velocity state.
            Axis.ChangeState(Axis.ProfileVelocityState);            
            Axis.MoveAtVelocity(velocity);
        }

        internal override void MoveToHome()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " MoveToHome");
            }

            // Blocks the calling thread on the result's wait handle with no timeout, so it returns
            // only once that handle is set.
            IAsyncResult ar = this.MoveToHomeAsync();
            ar.AsyncWaitHandle.WaitOne();
        }

        internal override IAsyncResult MoveToHomeAsync(AsyncCallback callback)
        {
            // The result is registered with the base state through AddAsyncMoveResult before any
            // device command is sent.
            AxisAsyncResult axisAsyncResult = new AxisAsyncResult(callback, this);
            AddAsyncMoveResult(axisAsyncResult);

            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " MoveToHomeAsync");
            }

            // Always set the home method incase it was changed when not in home state.
            if (Axis.ds402Device.SupportsExtendedHomingMethod)
            {
                // Copies the configured parameter into the active method. IsHomed compares these
                // same two values, so after this write the method check there can pass.
                Axis.ds402Device.ExtendedHomingMethod = Axis.ds402Device.ExtendedHomingMethodParameter;
            }
            else
            {
                Axis.ds402Device.HomingMethod = Axis.ds402Device.HomingMethodParameter;
            }

            // Always set the enable home method incase it was changed when not in home state.
            ushort controlword = Axis.ds402Device.Controlword;
            // The ~ operator promotes the ushort to int, which gives a negative constant.
            // Converting that constant to ushort is a compile-time overflow unless it is marked
            // unchecked.
            controlword &= unchecked((ushort)~(ushort)Controlword.Halt);
            controlword &= unchecked((ushort)~(ushort)Controlword.EndOfHome);
            // This write has EndOfHome cleared, so the write below produces a 0-to-1 change of
            // that bit even if it was already set. The 20 ms pause separates the two writes in
            // time.
            Axis.ds402Device.SetControlword(controlword);
            Thread.Sleep(20);

            // Set end/start of home.
            controlword |= (ushort)Controlword.EndOfHome;
            // The Halt bit stays cleared in this write, so a halt left over from an earlier Halt
            // call does not block the homing run.
            Axis.ds402Device.SetControlword(controlword);

            // Disable state changes until the move is done.
            this.allowStateChange = false;
            
            // A failure in the IsMoving setter is only logged. The move is still reported as
            // started and allowStateChange stays false.
            try
            {
                Axis.IsMoving = true;
            }
            catch (Exception ex)
            {
                if (log.IsInfoEnabled)
                {
                    string msg = ExceptionFormatter.FormatDescription("Exception setting the moving flag", ex);
                    log.Info(msg, ex);
                }
            }

            return axisAsyncResult;            
        }

        /// <summary>
        /// Checks run in order: axis initialised, axis not moving, active homing method equal to
        /// its parameter (extended or standard, chosen by the support flag), and then the
        /// HomingAttained bit. For example, a statusword with HomingAttained set still gives false
        /// if the method parameter was changed after homing.
        /// </summary>
        internal override bool IsHomed
        {
            get
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis Label: {0} IsHomed", Axis.Label);
                }

                if (!Axis.IsInitialized)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis Label: {0} IsHomed: false - Axis not initialized.", Axis.Label);
                    }
                    return false;
                }

                if (Axis.IsMoving)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis Label: {0} IsHomed: false - Axis is still moving", Axis.Label);
                    }
                    return false;
                }

                DS402Device device = Axis.ds402Device;

                // If the axis supports extended home methods and it is not the same as the parameter
                // the axis is not homed
                if (device.SupportsExtendedHomingMethod && device.ExtendedHomingMethod != device.ExtendedHomingMethodParameter)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis Label: {0} IsHomed: false - Extended Home Method is not correct.", Axis.Label);
                    }
                    return false;
                }

                // If the axis does not support extended home methods and it is not the same as the parameter
                // the axis is not homed.
                if (!device.SupportsExtendedHomingMethod && device.HomingMethod != device.HomingMethodParameter)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis Label: {0} IsHomed: false - Home Method is not correct.", Axis.Label);
                    }
                    return false;
                }

                ushort statusword = device.Statusword;
                // The masked value must equal the whole HomingAttained flag, not just be non-zero.
                ushort homingAttainedMask = (ushort)(statusword & (ushort)Statusword.HomingAttained);
                if (homingAttainedMask == (ushort)Statusword.HomingAttained)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis Label: {0} IsHomed: true - Homing attained bit set.", Axis.Label);
                    }
                    return true;
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis Label: {0} IsHomed: false - Homing attained bit not set.", Axis.Label);
                    }
                    return false;
                }               
            }
        }

        /// <summary>
        /// True only when the statusword lacks HomingAttained and the controlword lacks Halt;
        /// either bit alone makes it false.
        /// </summary>
        private bool IsHoming
        {
            get
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label + " IsHoming");
                }

                ushort statusword = Axis.ds402Device.Statusword;
                ushort homingAttainedMask = (ushort)(statusword & (ushort)Statusword.HomingAttained);

                ushort controlword = Axis.ds402Device.Controlword;
                ushort homingHaltedMask = (ushort)(controlword & (ushort)Controlword.Halt);

                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label + " IsHoming StatusWord: " + statusword.ToString("X", this.numberFormatInfo));
                    log.Debug("Axis Label: " + Axis.Label + " IsHoming Controlword: " + controlword.ToString("X", this.numberFormatInfo));
                    log.Debug("Axis Label: " + Axis.Label + " IsHoming homing attained mask: " + homingAttainedMask.ToString("X", this.numberFormatInfo));
                    log.Debug("Axis Label: " + Axis.Label + " IsHoming halted mask: " + homingHaltedMask.ToString("X", this.numberFormatInfo));
                }

                if (homingAttainedMask == (ushort)Statusword.HomingAttained)
                {
                    return false;
                }

                if (homingHaltedMask == (ushort)Controlword.Halt)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// False from MoveToHomeAsync until a handler sees homing finish, fail or halt.
        /// </summary>
        internal override bool CanChangeState
        {
            get
            {
                return this.allowStateChange;
            }
        }

        /// <summary>
        /// Reading or writing MoveMode moves the axis to the profile-position state and then
        /// forwards to the axis.
        /// </summary>
        internal override AxisMoveMode MoveMode
        {
            get 
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label + " Get MoveMode");
                }

                // Even reading this property changes the axis state.
                Axis.ChangeState(Axis.ProfilePositionState);
                return Axis.MoveMode; 
            }
            set
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label + " Set MoveMode: " + value.ToString());
                }

                Axis.ChangeState(Axis.ProfilePositionState);
                Axis.MoveMode = value;
            }
        }

        /// <summary>
        /// Acts only while the axis is moving and this is still its current state, so events that
        /// arrive after a state change, or while idle, are ignored.
        /// </summary>
        private void OnAxisStatuswordChanged(object sender, StatuswordChangedEventArgs e)
        {
            if (Axis.IsMoving && Axis.CurrentState == this)
            {
                MovedEventArgs movedEventArgs = null;

                // Success needs both HomingAttained and TargetReached and is tested first, so it
                // wins when the error bit is also set. HomingAttained alone with no error leaves
                // the move running.
                if ((e.Statusword & (ushort)(Statusword.HomingAttained | Statusword.TargetReached)) == (ushort)(Statusword.HomingAttained | Statusword.TargetReached))
                {
                    movedEventArgs = new MovedEventArgs(Axis.CommandedPosition, Axis.PositionUnit);
                }
                else if ((e.Statusword & (ushort)Statusword.HomingError) == (ushort)Statusword.HomingError)
                {
                    // A homing error reports a NaN position; the two flags passed are false and
                    // true.
                    movedEventArgs = new MovedEventArgs(Double.NaN, Axis.PositionUnit, false, true);
                }

                // Only need to move to other state if event arguments are not null
                if (movedEventArgs != null)
                {
                    // Restored before OnAfterMove runs, so anything invoked from it sees
                    // CanChangeState as true.
                    this.allowStateChange = true;
                    
                    try
                    {
                        Axis.IsMoving = false;
                    }
                    catch (Exception ex)
                    {
                        if (log.IsInfoEnabled)
                        {
                            string msg = ExceptionFormatter.FormatDescription("Exception setting the moving flag", ex);
                            log.Info(msg, ex);
                        }
                    }

                    OnAfterMove(movedEventArgs);
                }
            }
        }

        /// <summary>
        /// A Halt bit seen in the controlword while homing ends the move as halted, whether it was
        /// set through Halt or by any other controlword write.
        /// </summary>
        private void OnAxisControlwordChanged(object sender, ControlwordChangedEventArgs e)
        {
            if (Axis.IsMoving && Axis.CurrentState == this)
            {
                MovedEventArgs movedEventArgs = null;

                if ((e.Controlword & (ushort)Controlword.Halt) == (ushort)Controlword.Halt)
                {
                    // Starts as a halted result with a NaN position; the IsHomed check below can
                    // replace it.
                    movedEventArgs = new MovedEventArgs(Double.NaN, Axis.PositionUnit, true, false);
                }

                // Only need to move to other state if event arguments are not null
                if (movedEventArgs != null)
                {
                    this.allowStateChange = true;
                    
                    // IsMoving must be cleared before the IsHomed check below, because IsHomed
                    // returns false while the axis is moving. If the setter throws, that check
                    // reports not homed.
                    try
                    {
                        Axis.IsMoving = false;
                    }
                    catch (Exception ex)
                    {
                        if (log.IsInfoEnabled)
                        {
                            string msg = ExceptionFormatter.FormatDescription("Exception setting the moving flag", ex);
                            log.Info(msg, ex);
                        }
                    }

                    // IsHomed and the position read false and NaN while the axis is moving
                    if (this.IsHomed)
                    {
                        // The axis became homed 
                        movedEventArgs = new MovedEventArgs(Axis.CommandedPosition, Axis.PositionUnit, true, false);
                    }

                    // When the axis is homed, the halted result carries CommandedPosition instead
                    // of NaN.
                    OnAfterMove(movedEventArgs);
                }
            }
        }
    }
}
