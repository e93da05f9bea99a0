/*
 * Drives the zoom motor (motor 1) of a dual-motor CAN device through its object dictionary. It
 * moves the motor either to an absolute target position or by writing a hand-held remote keypress
 * that runs it toward a software limit. Each Begin method writes a dictionary entry and stores its
 * AsyncResult in currentMoveAsyncResult. Status-word change notifications from the base class then
 * call OnMoveStart and OnMoveComplete, and OnMoveComplete completes that stored result. The End
 * methods wait on the result with DefaultMoveTimeout and throw MoveTimeoutException only when the
 * wait fails while the status word still reports the motor moving. Because currentMoveAsyncResult
 * is a single field, only one move is tracked at a time.
 */
using System;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Serialization;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Can.EllalinCan.Interop;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Instrument.Interfaces.Mapping;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Device
{
    [ActivationFactory("DualMotorZoom", false)]
    public class DualMotorZoom : DualMotorDriver
    {
        static readonly ILog log = LogManager.GetLogger(typeof(DualMotorZoom));

        #region Constants

        /// <summary>
        /// Wait limit passed to AsyncResult.EndInvoke by every End method here.
        /// </summary>
        const int DefaultMoveTimeout = 15000;

        const string Motor1NegativeSoftwareLimitDisplayName = "Motor 1 Negative Software Limit";
        /// <summary>
        /// Index 0x607D holds both limits: sub index 1 is the negative limit and sub index 2 is the
        /// positive limit.
        /// </summary>
        static CanIndex CanIndexMotor1NegativeSoftwareLimit = new CanIndex(0x607D, 1, true, Motor1NegativeSoftwareLimitDisplayName);

        const string Motor1PositiveSoftwareLimitDisplayName = "Motor 1 Positive Software Limit";
        static CanIndex CanIndexMotor1PositiveSoftwareLimit = new CanIndex(0x607D, 2, true, Motor1PositiveSoftwareLimitDisplayName);

        const string HandHeldRemoteKepressReceiveRegisterDisplayName = "64501-0118-01 Hand Held Remote Keypress Receive Register";
        /// <summary>
        /// Wand moves write one of the keypress codes below to this register, and end by writing
        /// KeypressNoButton.
        /// </summary>
        static CanIndex CanIndexHandHeldRemoveKeypressReceiveRegister = new CanIndex(0x2044, 1, true, HandHeldRemoteKepressReceiveRegisterDisplayName);

        const string Motor1BacklashCompensationDisplayName = "Motor 1 Backlash Compensation";
        static CanIndex CanIndexMotor1BacklashCompensation = new CanIndex(0x2019, 0, true, Motor1BacklashCompensationDisplayName);

        const string Motor1ActualPositionDisplayName = "Motor 1 Actual Position";
        static CanIndex CanIndexMotor1ActualPosition = new CanIndex(0x6064, 0, true, Motor1ActualPositionDisplayName);

        const string Motor1TargetPositionDisplayName = "Motor 1 Target Position";
        static CanIndex CanIndexMotor1TargetPosition = new CanIndex(0x607A, 0, true, Motor1TargetPositionDisplayName);

        /// <summary>
        /// Keypress codes for the receive register: 6 runs toward the lower limit, 7 toward the
        /// upper limit, and 0 releases the button.
        /// </summary>
        const byte KeypressZoomDown = 6;
        const byte KeypressZoomUp = 7;
        const byte KeypressNoButton = 0;


        #endregion Constants

        /// <summary>
        /// Result of the move currently being waited for. OnMoveComplete completes it, and the End
        /// methods clear it in their finally blocks.
        /// </summary>
        private AsyncResult currentMoveAsyncResult = null;
        /// <summary>
        /// Set by OnMoveStart and cleared by OnMoveComplete and EndWandMove, so each start or
        /// completion notification acts only once per move.
        /// </summary>
        private bool moveInProgress = false;
        /// <summary>
        /// Set when OnMoveComplete sees a move finish. EndMove uses it to skip the wait, and
        /// BeginMove and BeginWandMove clear it before starting.
        /// </summary>
        private bool moveCompleted = false;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DualMotorZoom"/> class.
        /// </summary>
        /// <param name="dev">The dev.</param>
        [CLSCompliant(false)]
        public DualMotorZoom(IDS301Device dev) : base(dev) { }

        #endregion Constructor

        #region Public Methods and Properites

        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            // The state becomes Operational only after base initialization has returned without
            // throwing.
            SetHardwareDeviceState(HardwareDeviceState.Operational);
        }

        /// <summary>
        /// Gets the zoom motor actual position
        /// </summary>
        /// <value>The position.</value>
        public int ActualPosition
        {
            get { return GetDeviceDictionaryInt32(CanIndexMotor1ActualPosition); }
        }

        /// <summary>
        /// Gets the zoom motor target position.
        /// </summary>
        public int TargetPosition
        {
            get { return GetDeviceDictionaryInt32(CanIndexMotor1TargetPosition); }
        }

        /// <summary>
        /// Gets a value indicating whether keypads are enabled for the zoom motor
        /// </summary>
        public bool IsZoomLocked
        {
            get { return IsMotor1KeypressLocked; }
        }

        /// <summary>
        /// Blocking form that starts the move and waits in EndMove, so it throws on timeout just as
        /// EndMove does.
        /// </summary>
        public void Move(int position)
        {
            IAsyncResult asyncResult = BeginMove(position, null, null);
            EndMove(asyncResult);
        }

        public IAsyncResult BeginMove(int position, AsyncCallback callback, object asyncState)
        {
            moveCompleted = false;

            AsyncResult asyncResult = new AsyncResult(callback, asyncState);

            // Compares against where the motor will end up: the actual position if idle, or the
            // target position if a move is already running. Example: motor at 100 moving to 500,
            // request 500. No new target is written, and the running move's completion finishes
            // this result.
            int currentPosition = ActualPosition;

            if (Motor1StatusWord.IsMoving == true)
            {
                currentPosition = TargetPosition;
            }

            // A different position writes a new target. The same position while moving only
            // attaches this result to the running move. The same position while idle completes at
            // once with no write.
            if (currentPosition != position)
            {
                currentMoveAsyncResult = asyncResult;
                SetTargetPosition(position);
            }
            else if (Motor1StatusWord.IsMoving == true)
            {
                currentMoveAsyncResult = asyncResult;
            }
            else
            {
                // Completed before being returned, since no status-word change will arrive to
                // complete it.
                asyncResult.SetAsCompleted(null, true);
            }

            return asyncResult;
        }

        public void EndMove(IAsyncResult asyncResult)
        {
            AsyncResult ar = (AsyncResult)asyncResult;

            try
            {
                bool moveSuccessful;

                try
                {
                    // If OnMoveComplete already ran for this move, the wait is skipped and the
                    // flag is reset for the next move.
                    if (moveCompleted == false)
                    {
                        ar.EndInvoke(DefaultMoveTimeout, out moveSuccessful);
                    }
                    else
                    {
                        moveSuccessful = true;
                        moveCompleted = false;
                    }
                }
                finally
                {
                    // Cleared even if EndInvoke throws, so a later OnMoveComplete does not
                    // complete a result nobody is waiting on.
                    currentMoveAsyncResult = null;
                }

                // A failed wait is an error only while the status word still reports moving; if
                // the motor has stopped, EndMove returns normally.
                if (moveSuccessful == false)
                {
                    if (Motor1StatusWord.IsMoving == true)
                    {
                        string message = string.Format("Timed out waiting for stepper motor (0x{0}) move to complete.", NodeId.ToString("X"));
                        MoveTimeoutException e = new MoveTimeoutException(message);

                        if (!ar.IsCompleted)
                        {
                            // A result that OnMoveComplete already finished is left untouched;
                            // otherwise the result is closed with the same exception that is
                            // thrown.
                            ar.SetAsCompleted(e, false);
                        }

                        throw e;
                    }
                }
            }
            finally
            {
                currentMoveAsyncResult = null;
            }
        }

        /// <summary>
        /// Records the result before writing the keypress, so a status-word change caused by the
        /// write can already find it.
        /// </summary>
        public IAsyncResult BeginWandMove(byte keypress, AsyncCallback callback, object asyncState)
        {
            moveCompleted = false;

            AsyncResult asyncResult = new AsyncResult(callback, asyncState);

            currentMoveAsyncResult = asyncResult;

            // The keypress stays in the register until EndWandMove or StopWandMove writes
            // KeypressNoButton.
            SetDeviceDictionaryValue(CanIndexHandHeldRemoveKeypressReceiveRegister, keypress);

            return asyncResult;
        }

        /// <summary>
        /// Waits for a move started by any of the wand Begin methods, and always writes
        /// KeypressNoButton afterward, even when the wait throws.
        /// </summary>
        public void EndWandMove(IAsyncResult asyncResult)
        {
            try
            {
                AsyncResult ar = (AsyncResult)asyncResult;

                bool moveSuccessful = false;
                Exception waitError = null;

                try
                {
                    ar.EndInvoke(DefaultMoveTimeout, out moveSuccessful);
                }
                catch (Exception ex)
                {
                    // A wait that throws is treated as unsuccessful and its exception is kept, so
                    // the button release below still runs before the exception is rethrown.
                    moveSuccessful = false;
                    waitError = ex;
                }
                finally
                {
                    // Releases the button whether the move finished, timed out or failed.
                    SetDeviceDictionaryValue(CanIndexHandHeldRemoveKeypressReceiveRegister, KeypressNoButton);

                    if (!moveSuccessful)
                    {
                        if (Motor1StatusWord.IsMoving == true)
                        {
                            string message = string.Format("Timed out waiting for stepper motor (0x{0}) move to complete.", NodeId.ToString("X"));
                            MoveTimeoutException e = new MoveTimeoutException(message);

                            if (!ar.IsCompleted)
                            {
                                ar.SetAsCompleted(e, false);
                            }

                            // Throwing here leaves the finally early, so moveInProgress is not
                            // cleared and any saved waitError is replaced by this exception.
                            throw e;
                        }
                        else
                        {
                            // The motor has stopped without a completion notice, so the result is
                            // closed without an error.
                            ar.SetAsCompleted(null, false);
                        }
                    }

                    // Reached only when no timeout exception was thrown above.
                    moveInProgress = false;
                }

                // Rethrown only after the button has been released and moveInProgress reset.
                if (waitError != null)
                {
                    throw waitError;
                }
            }
            finally
            {
                currentMoveAsyncResult = null;
            }
        }

        /// <summary>
        /// Moves the zoom to the upper software limit.
        /// </summary>
        public IAsyncResult BeginWandMoveToUpperLimit(AsyncCallback callback, object asyncState)
        {
            // EndWandMoveToUpperLimit finishes this call through EndWandMove, which releases the
            // keypress.
            AsyncResult asyncResult = new AsyncResult(callback, asyncState);

            currentMoveAsyncResult = asyncResult;

            SetDeviceDictionaryValue(CanIndexHandHeldRemoveKeypressReceiveRegister, KeypressZoomUp);

            return asyncResult;
        }

        public void EndWandMoveToUpperLimit(IAsyncResult asyncResult)
        {
            EndWandMove(asyncResult);
        }

        /// <summary>
        /// Moves the zoom to the lower software limit.
        /// </summary>
        public IAsyncResult BeginWandMoveToLowerLimit(AsyncCallback callback, object asyncState)
        {
            AsyncResult asyncResult = new AsyncResult(callback, asyncState);

            currentMoveAsyncResult = asyncResult;

            SetDeviceDictionaryValue(CanIndexHandHeldRemoveKeypressReceiveRegister, KeypressZoomDown);

            return asyncResult;
        }

        public void EndWandMoveToLowerLimit(IAsyncResult asyncResult)
        {
            EndWandMove(asyncResult);
        }

        /// <summary>
        /// Moves the zoom to the lower software limit.
        /// </summary>
        public void WandMoveToLowerLimit()
        {
            IAsyncResult asyncResult = BeginWandMove(KeypressZoomDown, null, null);
            EndWandMove(asyncResult);
        }

        /// <summary>
        /// Moves the zoom to the upper software limit.
        /// </summary>
        public void WandMoveToUpperLimit()
        {
            IAsyncResult asyncResult = BeginWandMove(KeypressZoomUp, null, null);
            EndWandMove(asyncResult);
        }

        /// <summary>
        /// Stops a move in progress.
        /// </summary>
        public void StopWandMove()
        {
            // Only releases the button. Any pending wand result is left for OnMoveComplete or
            // EndWandMove to finish.
            SetDeviceDictionaryValue(CanIndexHandHeldRemoveKeypressReceiveRegister, KeypressNoButton);
        }

        /// <summary>
        /// Gets the lower software limit.
        /// </summary>
        public int GetLowerSoftwareLimit()
        {
            return GetDeviceDictionaryInt32(CanIndexMotor1NegativeSoftwareLimit);
        }

        /// <summary>
        /// Sets the lower software limit.
        /// </summary>
        /// <param name="lowerLimit">The lower limit.</param>
        public void SetLowerSoftwareLimit(int lowerLimit)
        {
            SetDeviceDictionaryValue(CanIndexMotor1NegativeSoftwareLimit, lowerLimit);
        }

        /// <summary>
        /// Gets the upper software limit.
        /// </summary>
        public int GetUpperSoftwareLimit()
        {
            return GetDeviceDictionaryInt32(CanIndexMotor1PositiveSoftwareLimit);
        }

        /// <summary>
        /// Sets the upper software limit.
        /// </summary>
        /// <param name="upperLimit">The upper limit.</param>
        public void SetUpperSoftwareLimit(int upperLimit)
        {
            SetDeviceDictionaryValue(CanIndexMotor1PositiveSoftwareLimit, upperLimit);
        }

        /// <summary>
        /// Gets the backlash compensation value (in encoder counts).
        /// </summary>
        public int GetBacklashCompensation()
        {
            return GetDeviceDictionaryInt32(CanIndexMotor1BacklashCompensation);
        }

        /// <summary>
        /// Sets the backlash compensation value (in encoder counts)
        /// </summary>
        /// <param name="compensation">The compensation.</param>
        public void SetBacklashCompensation(int compensation)
        {
            SetDeviceDictionaryValue(CanIndexMotor1BacklashCompensation, compensation);
        }

        public void LockZoom()
        {
            LockMotor1();
        }

        public void UnlockZoom()
        {
            UnlockMotor1();
        }

        #endregion Public Methods and Properties

        #region Protected Methods and Properties

        protected override void OnKeypressRegisterChanged(KeypressModeChangedEventArgs e)
        {
            bool isMotor1Locked = false;

            // The old register value must be read before the base call, which updates the keypress
            // register. A change of the motor 1 enable bit in either direction counts.
            if (e.KeypressWord.IsMotor1Enabled != KeypressModeRegister.IsMotor1Enabled)
            {
                isMotor1Locked = true;
            }

            // Let the base class update the keypressword register
            base.OnKeypressRegisterChanged(e);

            // Raised after the base call, so handlers see the register already updated.
            if (isMotor1Locked && IsLockedChanged != null)
            {
                IsLockedChanged(this, new EventArgs());
            }
        }

        protected override void OnMotor1StatusWordChanged(Motor1StatusWordChangedEventArgs e)
        {
            base.OnMotor1StatusWordChanged(e);

            // Each status word maps to a start or a completion. The moveInProgress guards in
            // OnMoveStart and OnMoveComplete turn repeated words of the same state into single
            // events.
            if (e.StatusWord.IsMoving)
            {
                OnMoveStart(EventArgs.Empty);
            }
            else
            {
                OnMoveComplete(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adds this class's six dictionary objects to the base class's configuration check, so
        /// every object read or written here is checked.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            base.VerifyDeviceConfiguration();
            VerifyCommunicationVarObject(CanIndexMotor1NegativeSoftwareLimit);
            VerifyCommunicationVarObject(CanIndexMotor1PositiveSoftwareLimit);
            VerifyCommunicationVarObject(CanIndexHandHeldRemoveKeypressReceiveRegister);
            VerifyCommunicationVarObject(CanIndexMotor1BacklashCompensation);
            VerifyCommunicationVarObject(CanIndexMotor1ActualPosition);
            VerifyCommunicationVarObject(CanIndexMotor1TargetPosition);
        }

        #endregion Protected Methods and Properties

        #region Events

        public event EventHandler MoveStart;
        private void OnMoveStart(EventArgs e)
        {
            // Only the first moving status word after an idle period raises MoveStart.
            if (!moveInProgress)
            {
                if (log.IsTraceEnabled)
                {
                    log.TraceFormat("OnMoveStart, ID:{0}.", NodeId.ToString("X"));
                }
                this.moveInProgress = true;
                this.moveCompleted = false;
                if (MoveStart != null)
                {
                    MoveStart(this, e);
                }
            }
        }

        public event EventHandler MoveComplete;
        private void OnMoveComplete(EventArgs e)
        {
            // Only the first idle status word after a move counts; idle words with no move in
            // progress are ignored.
            if (moveInProgress)
            {
                if (log.IsTraceEnabled)
                {
                    log.TraceFormat("OnMoveComplete, ID:{0}.", NodeId.ToString("X"));
                }
                this.moveInProgress = false;
                // Lets EndMove skip its wait when the move finished before EndMove was called.
                this.moveCompleted = true;
                // Don't complete the asynchronous result if it has already completed.

                if (currentMoveAsyncResult != null && !currentMoveAsyncResult.IsCompleted)
                {
                    currentMoveAsyncResult.SetAsCompleted(null, false);
                }
                if (MoveComplete != null)
                {
                    MoveComplete(this, e);
                }
            }
        }

        public event EventHandler IsLockedChanged;

        #endregion

        #region Private Methods and Properties

        /// <summary>
        /// This is the only dictionary write BeginMove makes. Completion arrives later through
        /// OnMotor1StatusWordChanged.
        /// </summary>
        private void SetTargetPosition(int position)
        {
            SetDeviceDictionaryValue(CanIndexMotor1TargetPosition, position);
        }

        #endregion Private Methods and Properties
    }
}
