/*
 * Drives a CAN objective turret by writing a target index to its object dictionary and tracking
 * status and actual position, which arrive either as transmit PDOs or, when those objects are not
 * PDO-mapped, as direct dictionary reads in MakeDeviceStateCurrent. Both paths feed
 * OnObjectiveTurretStateChanged and OnObjectiveTurretPositionChanged, which cache the values and
 * raise the public events. A synchronous Move writes the target and blocks on a ManualResetEvent
 * until the position handler sees the target reached and calls ClearTargetPosition. BeginMove runs
 * that same Move on a thread-pool thread, and EndMove waits on the AsyncResult. Initialization
 * must finish first, because the TurretConfiguration property throws until then, and every move
 * path reads it.
 */
using System;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Devices;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// Class for controlling the dual tourret (objective + power).
    /// [CAN Serial] OPD.3.49 V1.0.0
    /// </summary>
    [ActivationFactory("DTObjectiveTurret", false)]
    public class DTObjectiveTurret : CanNode
    {
        #region Object Dictionary

        /// <summary>
        /// Milliseconds; both the blocking wait in Move and the EndInvoke wait in EndMove use this
        /// limit.
        /// </summary>
        private const int DefaultObjectivePositionWaitTimeout = 5000;

        private const string dtObjTurretDesiredPostionDisplayName = "Objective Turret Set Position";
        private static CanIndex CanIndexTurretDesiredPosition = new CanIndex(0x2000, 0x00, true, dtObjTurretDesiredPostionDisplayName);

        private const string dtMotorAStatusDisplayName = "Motor A Status Register";
        private static CanIndex CanIndexMotorStatus = new CanIndex(0x2001, 0x00, true, dtMotorAStatusDisplayName);

        private const string dtObjTurretActualPositionDisplayName = "Objective Turret Actual Position";
        private static CanIndex CanIndexTurretActualPosition = new CanIndex(0x2002, 0x00, true, dtObjTurretActualPositionDisplayName);

        private const string dtObjTurretEncoderPostionDisplayName = "Objective Turret Encoder Position";
        private static CanIndex CanIndexTurretEncoderPostion = new CanIndex(0x2003, 0x00, true, dtObjTurretEncoderPostionDisplayName);

        private const string dtDriverConfigurationDisplayName = "Driver Configuration Register";
        private static CanIndex CanIndexDriverConfiguration = new CanIndex(0x2020, 0x01, true, dtDriverConfigurationDisplayName);

        private const string dtMotorAActualCurrentDisplayName = "Motor A Actual Current";
        private static CanIndex CanIndexMotorActualCurrent = new CanIndex(0x6401, 0x01, false, dtMotorAActualCurrentDisplayName);

        private const string dt12VActualVoltageDisplayName = "12V Actual Voltage";
        private static CanIndex CanIndexActualVoltage12V = new CanIndex(0x6401, 0x03, false, dt12VActualVoltageDisplayName);

        /// <summary>
        /// Written to the desired-position register instead of a position number, so it must stay
        /// outside any real position range the turret reports.
        /// </summary>
        private const byte objectiveTurretJogClockwisePositionBitMask = 128;
        #endregion

        private ObjectiveTurretState objectiveTurretState;
        private TurretConfiguration objectiveTurretConfiguration;
        /// <summary>
        /// Last actual position seen through a PDO or a direct read; the move methods compare
        /// against it to skip moves to the current position.
        /// </summary>
        private int objectiveTurretActualPosition;
        private static readonly ILog log = LogManager.GetLogger(typeof(DTObjectiveTurret));

        private object moveSyncObject = new object();
        /// <summary>
        /// Position the pending move waits for; ClearTargetPosition sets it to -1, which a
        /// byte-sized position never equals, so no later position update completes a move by
        /// accident.
        /// </summary>
        private int objectivePositionTarget;
        /// <summary>
        /// Created unsignaled; Move resets it and ClearTargetPosition sets it, releasing a thread
        /// blocked in WaitForObjectivePositionReached.
        /// </summary>
        private ManualResetEvent objectivePositionReachedEvent;
        /// <summary>
        /// Keeps MoveStart and MoveComplete strictly alternating, even when several state updates
        /// report the same motion flag.
        /// </summary>
        private bool moveInProgress;
        /// <summary>
        /// Non-null only between BeginMove and EndMove; the position handler completes it when the
        /// target is reached.
        /// </summary>
        private AsyncResult currentMoveAsyncResult;

        #region Constructor

        [CLSCompliant(false)]
        public DTObjectiveTurret(IDS301Device dev)
            : base(dev)
        {
            this.objectiveTurretState = new ObjectiveTurretState();
            this.objectiveTurretConfiguration = new TurretConfiguration();
            this.objectivePositionReachedEvent = new ManualResetEvent(false);
        }

        #endregion

        protected override void InitializeImplementation()
        {
            // Base initialization runs first so the dictionary and PDO maps are available to the
            // processor setup below.
            base.InitializeImplementation();
            InitializeTransmitPdoProcessing();

            // Reads the starting state before the node is marked InitializationComplete, so
            // subscribers see current values.
            MakeDeviceStateCurrent();
            SetHardwareDeviceState(HardwareDeviceState.InitializationComplete);
        }

        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
                log.Debug(string.Format("ID: {0} DTObjectiveTurret MakeDeviceStateCurrent",
                                        this.NodeId.ToString("X")));

            // Refreshes the cached configuration, which gives the position count and motorized
            // flag that the move methods check.
            this.objectiveTurretConfiguration = this.GetObjectiveTurretConfiguration();

            this.ClearAllDataProcessorSignals();

            this.RequestAllTransmitPDOs();

            // Status that is not carried by a transmit PDO would never reach the handler, so it is
            // read directly and pushed through the same change path.
            if (!this.Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexMotorStatus.Index, CanIndexMotorStatus.SubIndex))
            {
                ObjectiveTurretState currentState = this.GetObjectiveMotorState();
                this.OnObjectiveTurretStateChanged(new ObjectiveTurretStateChangedEventArgs(currentState));

            }

            if (!this.Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexTurretActualPosition.Index, CanIndexTurretActualPosition.SubIndex))
            {
                int currentPosition = this.GetActualPosition();
                this.OnObjectiveTurretPositionChanged(new TurretPositionChangedEventArgs(currentPosition));
            }


            // Waits up to 2000 ms for the requested PDOs to be handled; a timeout becomes an
            // ApplicationException naming the node in hex.
            bool processed = this.WaitAllPdoDataProcessed(2000);

            if (!processed)
                throw new ApplicationException(string.Format("Unable to update status of DTObjectiveTurret ({0}).", NodeId.ToString("X")));

        }

        /// <summary>
        /// Gets the current position of the objective turret.
        /// </summary>
        /// <returns>The actual objective turret position.</returns>
        public int GetActualPosition()
        {
            // The register is a single byte, so the result is always between 0 and 255.
            return this.GetDeviceDictionaryByte(CanIndexTurretActualPosition);
        }

        /// <summary>
        /// Desired Objective Turret Position, index 0x2000, sub-index 0x00
        /// Possible value 0x01 – 0x05, sets to dedicated position,
        /// Possible value 128 - rotate driver have to stop at the next position in clockwise direction and store this position in OD index 0x2002 Objective Turret Actual Position
        /// </summary>
        /// <returns>Current desired objective position</returns>
        [CLSCompliant(false)]
        public uint GetDesiredObjectiveTurretPosition()
        {
            return this.GetDeviceDictionaryByte(CanIndexTurretDesiredPosition);
        }

        /// <summary>
        /// Writes only when the position does not exceed the configured count and differs from the
        /// cached actual position; otherwise the call does nothing and raises no error.
        /// </summary>
        public void SetDesiredPosition(int position)
        {
            //check to see we can set the target position.
            if ((this.TurretConfiguration.Positions >= position) &&
                this.objectiveTurretActualPosition != position)
            {
                this.SetDeviceDictionaryValue(CanIndexTurretDesiredPosition, (byte)position);
            }
        }

        /// <summary>
        /// Jogs the Objective turret clock wise. Manully move the Objective turret
        /// </summary>
        public void JogObjectiveTurretClockwise()
        {
            //check to see we can set the target position.
            if ((this.TurretConfiguration.Positions > 1) &&
                (this.TurretConfiguration.IsMotorized))
            {
                // Allowed only when the turret has more than one position and is motorized;
                // otherwise the call does nothing.
                this.SetDeviceDictionaryValue(CanIndexTurretDesiredPosition, objectiveTurretJogClockwisePositionBitMask);
            }
        }

        public void Move(int position)
        {
            // The event is reset and the target stored before the register write, so a position
            // update that arrives right after the write still finds the target and signals the
            // event.
            this.objectivePositionReachedEvent.Reset();
            this.objectivePositionTarget = position;
            //check to see we can set the target position.
            if ((this.TurretConfiguration.Positions >= position) &&
                this.objectiveTurretActualPosition != position)
            {
          

                // SetDesiredPosition applies the same test again, so the register write happens
                // only under the condition already checked here.
                this.SetDesiredPosition(position);

                // Returns false after 5000 ms without the target being reached; a requested
                // position that fails the check above returns at once without waiting.
                bool moveDone = this.WaitForObjectivePositionReached(DefaultObjectivePositionWaitTimeout);

                if (!moveDone)
                {
                    string message =
                      string.Format("Timed out waiting for turret (0x{0}) move to complete.", this.NodeId.ToString("X"));

                    throw new TurretMoveTimeoutException(message);
                }
            }
        }

        /// <summary>
        /// The tubeId argument is used as the target position; the returned result is also stored
        /// so the position handler can complete it.
        /// </summary>
        public IAsyncResult BeginMove(int tubeId, AsyncCallback asyncCallback, object asyncState)
        {
            AsyncResult ar = new AsyncResult(asyncCallback, asyncState);
            this.currentMoveAsyncResult = ar;

            AsyncMoveState ams = new AsyncMoveState(ar, tubeId);

            // The blocking Move runs on a pool thread, so the caller returns immediately.
            ThreadPool.QueueUserWorkItem(this.MoveAsync, ams);

            return ar;
        }

        public void EndMove(IAsyncResult asyncResult)
        {
            AsyncResult ar = (AsyncResult)asyncResult;
            bool completed;
            try
            {
                // Waits up to the same 5000 ms; completed reports whether the result finished
                // within that time.
                ar.EndInvoke(DefaultObjectivePositionWaitTimeout, out completed);
            }
            finally
            {
                this.currentMoveAsyncResult = null;
                // Runs even when EndInvoke throws, so no later position update matches a stale
                // target and any thread blocked in Move is released.
                ClearTargetPosition();
            }

            if (!completed)
            {
                string message = string.Format("Timed out waiting for turret (0x{0}) move to complete.", this.NodeId.ToString("X"));

                TurretMoveTimeoutException ex = new TurretMoveTimeoutException(message);

                // The timeout exception is stored on the result before it is thrown, so the result
                // carries the failure as well.
                ar.SetAsCompleted(ex, false);

                throw ex;
            }
        }

        /// <summary>
        /// Gets the motor current.
        /// </summary>
        /// <returns>The objective turret motor current.</returns>
        [CLSCompliant(false)]
        public uint GetMotorCurrent()
        {
            // The 16-bit dictionary value is widened to uint, so the result never exceeds 65535.
            return this.GetDeviceDictionaryUInt16(CanIndexMotorActualCurrent);
        }

        /// <summary>
        /// Gets the 12V actual voltage.
        /// </summary>
        /// <returns>The 12V actual voltage</returns>
        [CLSCompliant(false)]
        public uint Get12VActualVoltage()
        {
            return this.GetDeviceDictionaryUInt16(CanIndexActualVoltage12V);
        }

        /// <summary>
        /// Checks each of the seven indexes the class reads or writes, including the encoder
        /// position, which no other method uses.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            VerifyCommunicationVarObject(CanIndexTurretDesiredPosition);
            VerifyCommunicationVarObject(CanIndexMotorStatus);
            VerifyCommunicationVarObject(CanIndexTurretActualPosition);
            VerifyCommunicationVarObject(CanIndexTurretEncoderPostion);
            VerifyCommunicationVarObject(CanIndexDriverConfiguration);
            VerifyCommunicationVarObject(CanIndexMotorActualCurrent);
            VerifyCommunicationVarObject(CanIndexActualVoltage12V);
        }
        
        protected override void RegisterPdoEvents()
        {
            // Registration is delegated to the helper that walks the enabled transmit PDO maps.
            this.RegisterTrasmitPdos();
        }

        #region Event Handling
   
        #region Event Notifications
        protected void OnObjectiveTurretStateChanged(ObjectiveTurretStateChangedEventArgs e)
        {
            // A repeated state is ignored, so the move notifications and StateChanged fire only on
            // a change.
            if (this.objectiveTurretState != e.State)
            {
                this.objectiveTurretState = e.State;
                // The motion flag decides which of the two paired notifications to raise;
                // OnMoveStart and OnMoveComplete each ignore a repeat.
                if (e.State.MoveInProgress)
                {
                    this.OnMoveStart(EventArgs.Empty);
                }
                else
                {
                    this.OnMoveComplete(EventArgs.Empty);
                }
                if (this.StateChanged != null)
                {
                    this.StateChanged(this, e);
                }
            }
        }

        protected void OnObjectiveTurretPositionChanged(TurretPositionChangedEventArgs e)
        {
            // Ignores unchanged positions, so the same value arriving again cannot complete a move
            // twice.
            if (this.objectiveTurretActualPosition != e.Position)
            {
                this.objectiveTurretActualPosition = e.Position;
                // Example: after Move(3), a PDO reporting 3 completes any async result, clears the
                // target to -1 and sets the event, which ends the wait in Move before
                // PositionChanged is raised.
                if (this.objectivePositionTarget == this.objectiveTurretActualPosition)
                {
                    if (this.currentMoveAsyncResult != null)
                    {
                        this.currentMoveAsyncResult.SetAsCompleted(null, false);
                    }
                    this.ClearTargetPosition();
                    this.OnTargetPositionReached(EventArgs.Empty);
                }
                if (this.PositionChanged != null)
                {
                    this.PositionChanged(this, e);
                }
            }
        }

        protected void OnMoveStart(EventArgs e)
        {
            if (!this.moveInProgress)
            {
                this.moveInProgress = true;
                if (this.MoveStart != null)
                {
                    this.MoveStart(this, e);
                }
            }
        }

        protected void OnMoveComplete(EventArgs e)
        {
            if (this.moveInProgress)
            {
                this.moveInProgress = false;
                if (this.MoveComplete != null)
                {
                    this.MoveComplete(this, e);
                }
            }
        }

        protected void OnTargetPositionReached(EventArgs e)
        {
            if (this.TargetPositionReached != null)
            {
                this.TargetPositionReached(this, e);
            }
        }
        #endregion


        #endregion Event Handling

        #region Public Eventing
        public event EventHandler<ObjectiveTurretStateChangedEventArgs> StateChanged;
        public event EventHandler MoveStart;
        public event EventHandler MoveComplete;
        public event EventHandler TargetPositionReached;
        public event EventHandler<TurretPositionChangedEventArgs> PositionChanged;
        #endregion



        #region private methods

        /// <summary>
        /// Registers no emergency handlers for this node.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {

        }

        private void InitializeTransmitPdoProcessing()
        {
            Configuration.PdoVarObjectCollection pdoVarObjects;


            // ALERT: Commenting out this line of code allows the DEVICE OBJECT
            // to register the PDO data processors directly into the framework.
            // Anyone that uses these two classes should be aware that this line of code
            // is important and select and make changes at their own risk.
            this.InnerTransmitPdoDataProcessors.Clear();

            foreach (PdoMap pdo in Dictionary.TransmitPdoMaps)
            {
                // Reset per PDO map, not per mapped object, so later objects in the same map still
                // see the last processor; the Contains check keeps it from being added twice.
                PdoDataProcessor tempDp = null;
                if (pdo.IsEnabled)
                {
                    pdoVarObjects = pdo.PdoVarObjects;

                    foreach (PdoVarObject pdoVor in pdoVarObjects)
                    {
                        // Only the motor status and actual position objects get handlers; other
                        // mapped objects are skipped.
                        if (CanIndexMotorStatus.Index == pdoVor.MappedObject.Index &&
                             CanIndexMotorStatus.SubIndex == pdoVor.MappedObject.SubIndex)
                        {
                            tempDp = new PdoDataProcessor(pdoVor, OnReceiveObjectiveTurretState);
                        }
                        else if (CanIndexTurretActualPosition.Index == pdoVor.MappedObject.Index &&
                                  CanIndexTurretActualPosition.SubIndex == pdoVor.MappedObject.SubIndex)
                        {
                            tempDp = new PdoDataProcessor(pdoVor, OnReceiveObjectiveTurretActualPosition);
                        }

                        if (tempDp != null && !this.InnerTransmitPdoDataProcessors.Contains(tempDp))
                        {
                            this.InnerTransmitPdoDataProcessors.Add(tempDp);
                        }
                    }
                }
            }
        }

        private void RegisterTrasmitPdos()
        {
            foreach (PdoMap pdo in Dictionary.TransmitPdoMaps)
            {
                if (pdo.IsEnabled)
                {
                    // Each enabled map is registered by its COB-ID so the data-processor framework
                    // forwards its frames.
                    Pdo p = new Pdo(pdo.CobId, 0x00);
                    this.RegisterPdoWithDataProcessorFramework(p);
                }
            }

        }

        private void OnReceiveObjectiveTurretState(object sender, DataProcessorEventArgs e)
        {
            // A null result means no data could be extracted for this object, and the frame is
            // ignored.
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                // The state is built from the first extracted byte.
                this.OnObjectiveTurretStateChanged(new ObjectiveTurretStateChangedEventArgs(new ObjectiveTurretState(data[0])));
            }
        }

        private void OnReceiveObjectiveTurretActualPosition(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                // The first byte becomes the position, so reported positions range from 0 to 255.
                this.OnObjectiveTurretPositionChanged(new TurretPositionChangedEventArgs(Convert.ToInt32(data[0])));
            }

        }

        private ushort GetDriverConfigurationRegister()
        {
            return this.GetDeviceDictionaryUInt16(CanIndexDriverConfiguration);
        }

        #region Asynchronous methods

        private void MoveAsync(object asyncMoveState)
        {
            try
            {
                AsyncMoveState ams = asyncMoveState as AsyncMoveState;
                if (ams != null)
                {
                    try
                    {
                        // The same test as in Move; a target that fails it completes the result at
                        // once with no exception.
                        if ((this.TurretConfiguration.Positions >= ams.TargetPosition) &&
                            this.objectiveTurretActualPosition != ams.TargetPosition)
                        {
                            this.Move(ams.TargetPosition);
                        }
                        else
                        {
                            ams.AsyncResult.SetAsCompleted(null, false);
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures from Move, such as a timeout or an uninitialized turret, are
                        // handed to the result for EndMove to observe instead of escaping the pool
                        // thread.
                        ams.AsyncResult.SetAsCompleted(e, false);
                    }
                }
            }
            catch (Exception e)
            {
                // Any other exception is logged, so it never leaves the pool thread.
                log.Error("Error DTObjectiveTurret thread", e);
            }
        }

        #endregion

        private bool WaitForObjectivePositionReached()
        {
            return this.WaitForObjectivePositionReached(Timeout.Infinite);
        }

        private bool WaitForObjectivePositionReached(int timeout)
        {
            // Returns true when ClearTargetPosition has signaled the event and false after the
            // timeout in milliseconds.
            bool success = this.objectivePositionReachedEvent.WaitOne(timeout, false);
            return success;
        }

        private void ClearTargetPosition()
        {
            // The target is cleared and the event set under the same lock, so the pair is always
            // applied together.
            lock (this.moveSyncObject)
            {
                this.objectivePositionTarget = -1;
                this.objectivePositionReachedEvent.Set();
            }
        }

        private ObjectiveTurretState GetObjectiveMotorState()
        {
            byte rawState = this.GetDeviceDictionaryByte(CanIndexMotorStatus);
            return new ObjectiveTurretState(rawState);
        }

        private TurretConfiguration GetObjectiveTurretConfiguration()
        {
            ushort configReg = this.GetDriverConfigurationRegister();
            // Only the high byte is kept; for example a register value of 0x0512 passes 0x05 to
            // the configuration.
            return new TurretConfiguration((byte)(configReg >> 8));
        }

        #endregion

        #region Public Members

        public ObjectiveTurretState ObjectiveTurretDeviceState
        {
            get
            {
                // Throws InvalidOperationException until initialization has completed.
                if (this.IsInitialized == false)
                {
                    string message = string.Format("DualtTurret ({0}) is not initialized.", this.NodeId.ToString("X"));
                    throw new InvalidOperationException(message);
                }
                return this.objectiveTurretState;
            }
        }

        public TurretConfiguration TurretConfiguration
        {
            get
            {
                // The move and jog methods read this property, so calling them before
                // initialization raises the same exception.
                if (this.IsInitialized == false)
                {
                    string message = string.Format("DualtTurret ({0}) is not initialized.", this.NodeId.ToString("X"));
                    throw new InvalidOperationException(message);
                }
                return this.objectiveTurretConfiguration;
            }
        }

        #endregion

        /// <summary>
        /// Bundles the result and target so that both pass through the single object argument of
        /// QueueUserWorkItem.
        /// </summary>
        private class AsyncMoveState
        {
            private AsyncResult result;
            private int position;

            public AsyncMoveState(AsyncResult asyncResult, int targetPosition)
            {
                this.result = asyncResult;
                this.position = targetPosition;
            }

            public AsyncResult AsyncResult
            {
                get
                {
                    return this.result;
                }
            }

            public int TargetPosition
            {
                get
                {
                    return this.position;
                }
            }
        }
    }
}
