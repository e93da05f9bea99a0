/*
 * Drives one CANopen DS402 axis in the device's Profile Position mode. Activate puts the drive in
 * that mode and subscribes to its statusword and controlword events. MoveAsync writes the target
 * and toggles the new-set-point bit, and the event handlers detect the start and end of each move.
 * The allowStateChange flag locks the state between them: a rising set-point-acknowledge edge
 * clears it, and target reached, a following error or a halt bit sets it again and raises the
 * after-move event. Calls that need another mode first switch the axis state and then repeat the
 * call on the axis.
 */
using System;
using System.Globalization;
using System.Threading;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// This is a motor control state that uses the Profile Position 
    /// mode built into the device firmware. In this mode the 
    /// the position software is 
    /// sent to the device and the it is responsible for profiling 
    /// the movement.
    /// </summary>
    /// <remarks>This class integrates with the <see cref="CanAxis"/> class so the
    /// axis can have different levels of responiblity during moves.</remarks>
    public class ProfilePositionState : CanAxisState
    {
        #region Fields
        private static readonly Common.Logging.ILog log = Common.Logging.LogManager.GetLogger(typeof(ProfilePositionState));
        private NumberFormatInfo numberFormatInfo;
        /// <summary>
        /// False only from set-point acknowledgement until the move ends. While it is false,
        /// Deactivate throws and IsHomed returns the cached homed flag instead of switching state.
        /// </summary>
        private bool allowStateChange;
        /// <summary>
        /// Cached homing result supplied by Activate and cleared by the 0x3120 emergency. IsHomed
        /// reads it only while a move holds the state.
        /// </summary>
        private bool homed;
        /// <summary>
        /// Kept in fields so that Deactivate removes the same delegates that Activate added.
        /// </summary>
        private EventHandler<StatuswordChangedEventArgs> statuswordChangedHandler;
        private EventHandler<ControlwordChangedEventArgs> controlwordChangedHandler;
        /// <summary>
        /// Last statusword seen, used to detect a low-to-high change of the set-point-acknowledge
        /// bit between two events.
        /// </summary>
        private UInt16 currentStatusWord;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfilePositionState"/> class.
        /// </summary>
        /// <param name="axis">A reference to the axis that uses this state.</param>
        internal ProfilePositionState(CanAxis axis) :
            base(axis)
        {
            // Captured once at construction and used only to format numbers in log output.
            this.numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

            // Reset the moving flag.
            Axis.IsMoving = false;
            // Starts true, so the state can be left, or can hand IsHomed to the homing state,
            // before any move has begun.
            this.allowStateChange = true;
            this.statuswordChangedHandler =
               this.OnAxisStatuswordChanged;
            this.controlwordChangedHandler =
               this.OnAxisControlwordChanged;
        }
        #endregion Constructors

        #region Methods
        internal override void Activate(bool isHomed)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " Activate");
            }

            // Make sure device is in the correct mode of operations.
            if (this.Axis.ds402Device.ModesOfOperationDisplay !=
                ModesOfOperation.ProfilePositionMode)
            {
                // The mode is written only when the displayed mode differs, so a drive already in
                // Profile Position mode gets no mode write.
                this.Axis.ds402Device.SetModeOfOperation(ModesOfOperation.
                   ProfilePositionMode);
            }

            // Make sure device is in the right state.
            if (this.Axis.ds402Device.State != DeviceState.OperationEnabled)
            {
                // 0x000F is written whenever the device reports any state other than
                // OperationEnabled.
                this.Axis.ds402Device.SetControlword(
                   0x000F);
            }

            // Subscribed before the controlword write below, so that write can already reach the
            // handlers. Both handlers ignore events while another state is current.
            this.Axis.ds402Device.StatuswordChanged +=
               this.statuswordChangedHandler;
            this.Axis.ds402Device.ControlwordChanged +=
               this.controlwordChangedHandler;

            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label +
                   " Clear bit 5 - Change set immediately.");
            }

            // The snapshot is taken before bit 5 is cleared, which gives the edge test in
            // OnAxisStatuswordChanged a baseline from activation time.
            this.currentStatusWord = this.Axis.ds402Device.Statusword;

            const UInt16 bitsToClear = 0x0020;

            UInt16 expectedControlword =
               this.Axis.ds402Device.Controlword;

            // ~0x0020 is 0xFFDF, so a controlword of 0x002F becomes 0x000F and all other bits are
            // kept.
            expectedControlword &= unchecked((UInt16)~bitsToClear);

            this.Axis.ds402Device.SetControlword(
                expectedControlword);

            this.homed = isHomed;
        }

        internal override void Deactivate()
        {
            // A move in flight clears allowStateChange, so leaving the state during a move throws
            // and the handlers stay attached.
            if (!allowStateChange)
            {
                throw new MotionException(
                   "Unable to deactivate the profile position state.");
            }

            // Only unsubscribes. The device's mode and controlword are left as they are.
            this.Axis.ds402Device.StatuswordChanged -=
               this.statuswordChangedHandler;
            this.Axis.ds402Device.ControlwordChanged -=
               this.controlwordChangedHandler;
        }

        internal override void HandleEmergency(CanEmergencyMsg msg)
        {
            // See: DS301 Communication Profile section
            // Internal emergency condition
            if (msg.ErrorCode == 0x3120)
            {
                // Only this error code resets the cached flag. Every other emergency leaves it
                // unchanged.
                this.homed = false;
            }
        }

        internal override void Halt()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " - Halt");
            }
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label +
                   " Halting device.");
            }
            // Set bit 8
            this.Axis.ds402Device.Halt();

            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label +
                   " Clearing halt bit.");
            }
            // Clear bit 8
            UInt16 mask = unchecked((UInt16)~DeviceCommand.SetHalt);

            // Halt has just set bit 8. If the device raises ControlwordChanged for that write,
            // OnAxisControlwordChanged ends a running move as halted. This masked write then
            // releases the bit, for example 0x013F & ~0x0100 gives 0x003F.
            UInt16 controlword =
               (UInt16)(this.Axis.ds402Device.Controlword & mask);

            this.Axis.ds402Device.SetControlword(controlword);
        }

        internal override void Move(Int32 position)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " Move: " +
                   position.ToString(this.numberFormatInfo));
            }

            // Uses the one-argument MoveAsync and then blocks this thread on the result's wait
            // handle until it is signaled, with no timeout.
            IAsyncResult asyncResult = MoveAsync(position);

            asyncResult.AsyncWaitHandle.WaitOne();

            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label +
                   " Target reached.");
            }
        }

        internal override IAsyncResult MoveAsync(Int32 position,
           AsyncCallback callback)
        {
            // Registered before any write to the device, so the result is already recorded by the
            // time the move can start.
            AxisAsyncResult result = new AxisAsyncResult(callback,
                   this);

            this.AddAsyncMoveResult(result);

            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " MoveAsync: " +
                   position.ToString(this.numberFormatInfo));
            }

            // The new-set-point bit, which is ORed onto the controlword after bit 4 has been
            // cleared below.
            const UInt16 bitsToSet = DeviceCommand.
               SetNewSetPoint;

            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label +
                   "MoveAsync - Set Target Position: 0.");
            }

            //The Set Point and Target Position are both specified in units of position
            this.Axis.ds402Device.SetTargetPosition(position);

            // Without clearing the bit first, the device seems to
            // ignore the new set point bit.
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label +
                   "MoveAsync - Clear bit 4, New Set Point.");
            }
            UInt16 expectedControlword =
               this.Axis.ds402Device.Controlword;

            // Clear bit 4 and set bit 5
            expectedControlword = (ushort)
               ((expectedControlword & 0xffef) | 0x0020);
            // Clears bit 4 and sets bit 5 while keeping every other bit, including the bit 6
            // choice made through MoveMode. For example, 0x000F becomes 0x002F here, and after the
            // later OR of the new-set-point bit it becomes 0x003F.
            this.Axis.ds402Device.SetControlword(expectedControlword);

            //A delay seems to be required to prevent the next SetControlword
            //call from happening to close to clearing bit 4 as far as the
            //device is concerned.
            Thread.Sleep(20);

            // Set the new set point bit.
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label +
                   "MoveAsync - Set bit 4, New Set Point.");
            }
            expectedControlword |= bitsToSet;
            // This second write raises bit 4 again after the clearing write, so the two writes
            // form a 0-to-1 step on that bit.
            this.Axis.ds402Device.SetControlword(expectedControlword);

            // Busy-waits, yielding with Sleep(0), until the statusword shows set-point
            // acknowledge. The loop has no other exit, so MoveAsync returns only after the device
            // acknowledges.
            for (; !this.SetPointAcknowledged; Thread.Sleep(0))
                ;

            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label +
                   " Set point acknowledged.");
            }

            // Returned once the set point is acknowledged, which happens before the target is
            // reached.
            return result;
        }

        /// <summary>
        /// Move the axis at the specified velocity.
        /// </summary>
        /// <param name="velocity">The velocity to move at.</param>
        internal override void MoveAtVelocity(Int32 velocity)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " MoveAtVelocity: " +
                   velocity.ToString(this.numberFormatInfo));
            }

            // The state change comes before the repeated call, so by the time Axis.MoveAtVelocity
            // runs, the axis's current state is no longer this object.
            Axis.ChangeState(this.Axis.ProfileVelocityState);
            this.Axis.MoveAtVelocity(velocity);
        }

        internal override void MoveToHome()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " MoveToHome()");
            }

            // Same pattern with the homing state. MoveToHomeAsync below does the same and passes
            // back the axis's own result.
            Axis.ChangeState(this.Axis.HomingState);
            this.Axis.MoveToHome();
        }

        internal override IAsyncResult MoveToHomeAsync(AsyncCallback callback)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Axis Label: " + Axis.Label + " MoveToHome()");
            }

            Axis.ChangeState(this.Axis.HomingState);
            return this.Axis.MoveToHomeAsync(callback);
        }

        #endregion Methods

        #region Properties
        internal override bool IsHomed
        {
            get
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("IsHomed - Axis Label: " + Axis.Label);
                }
                // Starts from the cached flag, which is the value returned while a move holds the
                // state.
                bool m_isHomed = homed;
                if (this.allowStateChange)
                {
                    // Reading this property has a side effect when the state is free: it switches
                    // the axis to its homing state and returns that state's answer. The event
                    // handlers read IsHomed only during a move, while allowStateChange is false,
                    // so there they get the cached flag.
                    Axis.ChangeState(this.Axis.HomingState);
                    m_isHomed = Axis.IsHomed;
                }
                return m_isHomed;
            }
        }

        internal override bool CanChangeState
        {
            get { return allowStateChange; }
        }

        internal override AxisMoveMode MoveMode
        {
            get
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label + " Get MoveMode");
                }
                UInt16 controlword = this.Axis.ds402Device.Controlword;

                // Bit 6 of the controlword selects the mode. For example, 0x004F reads as
                // InterruptCurrentMove and 0x000F as CompleteCurrentMove.
                if ((controlword & 0x0040)
                   == 0x0040)
                {
                    return AxisMoveMode.InterruptCurrentMove;
                }
                else
                {
                    return AxisMoveMode.CompleteCurrentMove;
                }
            }
            set
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label + " Set MoveMode: " +
                       value.ToString());
                }
                UInt16 controlword = this.Axis.ds402Device.Controlword;

                // Set to interupt
                if (value == AxisMoveMode.InterruptCurrentMove)
                {
                    controlword |= 0x0040;
                }
                else // Set to wait till complete
                {
                    controlword &= unchecked((UInt16)~0x0040);

                }
                // Every other bit is preserved. For example, choosing CompleteCurrentMove on
                // 0x006F writes 0x002F.
                this.Axis.ds402Device.SetControlword(controlword);
            }
        }

        private bool SetPointAcknowledged
        {
            get
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label +
                       " SetPointAcknowledged");
                }
                UInt16 statusword = this.Axis.ds402Device.Statusword;

                // Masks the statusword and compares the result with the mask itself, so this is
                // true only when every bit of the mask is set, whatever the other status bits
                // hold.
                UInt16 setPointAckStatus = (UInt16)
                   (statusword & DeviceStatus.SetPointAcknowledged);

                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label + " statusword: " +
                       statusword.ToString("X", this.numberFormatInfo));
                    log.Debug("Axis Label: " + Axis.Label +
                       " setPointAckStatus: " +
                       setPointAckStatus.ToString("X", this.numberFormatInfo));
                }
                return setPointAckStatus == DeviceStatus.SetPointAcknowledged;
            }
        }

        /// <summary>
        /// Same masking test for the target-reached bits. The statusword handler tests the event's
        /// statusword directly instead of calling this.
        /// </summary>
        private bool TargetReached
        {
            get
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label +
                       " TargetReached");
                }
                UInt16 statusword = this.Axis.ds402Device.Statusword;

                UInt16 targetReachedStatus = (UInt16)
                   (statusword & DeviceStatus.TargetReached);

                if (log.IsDebugEnabled)
                {
                    log.Debug("Axis Label: " + Axis.Label + " statusword: " +
                       statusword.ToString("X", this.numberFormatInfo));
                    log.Debug("Axis Label: " + Axis.Label +
                       " targetReachedStatus: " +
                       targetReachedStatus.ToString("X", this.numberFormatInfo));
                }
                return (targetReachedStatus == DeviceStatus.TargetReached);
            }
        }
        #endregion Properties

        #region Events

        /// <summary>
        /// Handles the StatuswordChanged event of the Axis' device
        /// object when in this state.
        /// </summary>
        /// <param name="sender">Unused.</param>
        /// <param name="e">Event data.</param>
        private void OnAxisStatuswordChanged(object sender,
           StatuswordChangedEventArgs e)
        {
            // Make sure it is this state doing the changes.
            if (object.ReferenceEquals(this.Axis.CurrentState, this))
            {
                // Detects a 0-to-1 change: the previous statusword lacked the acknowledge bit and
                // the new one has it. Repeated events with the bit already set do not restart the
                // move.
                const UInt16 setPointChangedMask =
                   DeviceStatus.SetPointAcknowledged;

                if ((currentStatusWord &
                   DeviceStatus.SetPointAcknowledged) != setPointChangedMask &&
                   (e.Statusword & DeviceStatus.SetPointAcknowledged) ==
                   setPointChangedMask)
                {
                    // The state is locked before IsMoving is set, so a failing IsMoving setter
                    // still leaves it locked. The exception is only logged at info level.
                    this.allowStateChange = false;
                    try
                    {
                        this.Axis.IsMoving = true;
                    }
                    catch (Exception ex)
                    {
                        if (log.IsInfoEnabled)
                        {

                            string exceptionDescription =
                               Common.
                               ExceptionFormatter.FormatDescription("Exception " +
                               "setting the moving flag", ex);

                            log.Info(exceptionDescription, ex);
                        }
                    }
                }

                // Updated on every event handled for this state, even when no edge is found, so
                // the next comparison uses the latest word.
                currentStatusWord = e.Statusword;

                if (this.Axis.IsMoving)
                {
                    MovedEventArgs args = null;
                    // Target reached takes precedence. The following-error branch is tested only
                    // when target reached is not set, and it acts only when bit 13 is set.
                    if ((e.Statusword & DeviceStatus.TargetReached) ==
                        DeviceStatus.TargetReached)
                    {
                        double val = double.NaN;
                        // The commanded position is reported while homed, and NaN otherwise.
                        if (this.IsHomed)
                        {
                            val = this.Axis.CommandedPosition;
                        }

                        args = new MovedEventArgs(val, Axis.PositionUnit);
                    }
                    else
                    {
                        const UInt16 followingError = 1 << 13;
                        if ((e.Statusword & followingError) == followingError)
                        {
                            double result = double.NaN;
                            if (this.IsHomed)
                            {
                                result = this.Axis.CommandedPosition;
                            }
                            log.WarnFormat("Axis 0x{0:X} reported a following error.",
                                this.Axis.DeviceId);

                            // The two flags are the reverse of those in the halt case of
                            // OnAxisControlwordChanged, so listeners can tell a following error
                            // from a halt.
                            args = new MovedEventArgs(result, this.Axis.PositionUnit, false, true);
                        }
                    }

                    if (args != null)
                    {
                        // Unlocks before clearing IsMoving and raising the after-move event, so
                        // listeners of that event can already deactivate or change the state.
                        this.allowStateChange = true;

                        try
                        {
                            this.Axis.IsMoving = false;
                        }
                        catch (Exception ex)
                        {
                            if (log.IsInfoEnabled)
                            {
                                string exceptionDescription =
                                   Common.
                                   ExceptionFormatter.FormatDescription("Exception " +
                                   "setting the moving flag", ex);

                                log.Info(exceptionDescription, ex);
                            }
                        }

                        this.OnAfterMove(args);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the ControlwordChanged event of the Axis' device
        /// object when in this state.
        /// </summary>
        /// <param name="sender">Unused.</param>
        /// <param name="e">Event data.</param>
        private void OnAxisControlwordChanged(object sender,
           ControlwordChangedEventArgs e)
        {
            // Make sure it is this state doing the changes.
            if (object.ReferenceEquals(this.Axis.CurrentState, this))
            {
                // Only a running move reacts. A halt bit seen while idle raises nothing.
                if (Axis.IsMoving)
                {
                    MovedEventArgs args = null;

                    if ((e.Controlword & DeviceCommand.SetHalt) ==
                        DeviceCommand.SetHalt)
                    {
                        double val = double.NaN;
                        if (this.IsHomed)
                        {
                            val = this.Axis.CommandedPosition;
                        }

                        // Reports the move as ended because the halt bit appeared. It uses the
                        // commanded position when homed and NaN otherwise.
                        args = new MovedEventArgs(val, Axis.PositionUnit, true, false);
                    }

                    if (args != null)
                    {
                        this.allowStateChange = true;

                        try
                        {
                            this.Axis.IsMoving = false;
                        }
                        catch (Exception ex)
                        {
                            if (log.IsInfoEnabled)
                            {

                                string exceptionDescription =
                                   Common.
                                   ExceptionFormatter.FormatDescription("Exception " +
                                   "setting the moving flag", ex);

                                log.Info(exceptionDescription, ex);
                            }
                        }

                        // Same order as in the statusword handler: unlock, clear IsMoving, then
                        // notify.
                        this.OnAfterMove(args);
                    }
                }
            }
        }
        #endregion Events
    }
}
