/*
 * Drives a zoom turret node over CAN. It writes a desired tube position to the device dictionary,
 * and it tracks the turret's status, actual position and tube position table. Those values arrive
 * through transmit PDO data processors or, for objects not mapped to a transmit PDO, through
 * direct dictionary reads in MakeDeviceStateCurrent. Move resets a manual-reset event, writes the
 * target and blocks until the position handler sees that target and calls ClearTargetPosition.
 * BeginMove runs Move on the thread pool, and EndMove waits on the shared AsyncResult. The status
 * and position handlers raise move, home and table events only when a value changes, and the table
 * event is held back while homing.
 */
using System;
using System.Threading;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Device
{
    [ActivationFactory("DTZoomTurret", false)]
    public class DTZoomTurret : CanNode
    {
        /// <summary>
        /// Milliseconds Move waits for the position event; EndMove also passes it to EndInvoke.
        /// </summary>
        private const int DefaultZoomPositionWaitTimeout = 5000;

        #region Display string constants
        private const string dtZoomTurretDesiredPostionDisplayName = "Zoom Turret Set Position";
        private const string dtMotorBStatusDisplayName = "Motor B Status Register";
        private const string dtZoomTurretActualPositionDisplayName = "Zoom Turret Actual Position";
        private const string dtZoomTubePositionTableDisplayName = "Zoom Tube Position Table";
        private const string dtDriverConfigurationDisplayName = "Driver Configuration Register";
        private const string dtMotorBActualCurrentDisplayName = "Motor B Actual Current";
        private const string dt12VActualVoltageDisplayName = "12V Actual Voltage"; 
        #endregion

        /// <summary>
        /// Written as the desired position by Jog(true).
        /// </summary>
        private const byte zoomTurretJogClockwisePositionBitMask = 0x80;    // 1000 0000
        /// <summary>
        /// Written as the desired position by Home.
        /// </summary>
        private const byte zoomTurretHomePositionBitMask = 0x00;    // 0000 0000

        /// <summary>
        /// Last status seen; compared with each new status so that repeats raise no events.
        /// </summary>
        private ZoomTurretState zoomTurretState;
        private TurretConfiguration zoomTurretConfiguration;
        /// <summary>
        /// Last reported position, starting at 0, so a first report of 0 raises no PositionChanged.
        /// </summary>
        private int zoomTurretActualPosition;
        /// <summary>
        /// ClearTargetPosition sets this to -1, which a position taken from one byte (0 to 255) can
        /// never equal, so later reports stop matching.
        /// </summary>
        private int zoomPositionTarget;
        /// <summary>
        /// Created signaled, reset by Move and set by ClearTargetPosition.
        /// </summary>
        private ManualResetEvent zoomPositionReachedEvent;
        /// <summary>
        /// Locked only in ClearTargetPosition.
        /// </summary>
        private object moveSyncObject = new object();
        /// <summary>
        /// Guard flags so that each start or complete event fires once per transition, however many
        /// status reports repeat the same bit.
        /// </summary>
        private bool homeInProgress;
        private bool moveInProgress;
        /// <summary>
        /// Set by BeginMove, completed by the position handler when the target is reached, and
        /// cleared by EndMove.
        /// </summary>
        private AsyncResult currentMoveAsyncResult;
        /// <summary>
        /// Last table seen; kept during homing so that it can be replayed when homing completes.
        /// </summary>
        private ZoomTurretPositionCollection zoomPositions;

        private static readonly ILog log = LogManager.GetLogger(typeof(DTZoomTurret));
        static CanIndex CanIndexTurretDesiredPostion;
        static CanIndex CanIndexMotorStatus;
        static CanIndex CanIndexTurretActualPosition;
        static CanIndex CanIndexZoomTubePositionTable;
        static CanIndex CanIndexDriverConfiguration;
        static CanIndex CanIndexMotorActualCurrent;
        static CanIndex CanIndexActualVoltage12V;
        /// <summary>
        /// Builds one descriptor per object from its index, subindex, flag and display name; motor
        /// current and 12V voltage share index 0x6401 with different subindices.
        /// </summary>
        static DTZoomTurret()
        {
            CanIndexTurretDesiredPostion = new CanIndex(0x2010, 0, true, dtZoomTurretDesiredPostionDisplayName);
            CanIndexMotorStatus = new CanIndex(0x2011, 0, true, dtMotorBStatusDisplayName);
            CanIndexTurretActualPosition = new CanIndex(0x2012, 0, true, dtZoomTurretActualPositionDisplayName);
            CanIndexZoomTubePositionTable = new CanIndex(0x2015, 0, true, dtZoomTubePositionTableDisplayName);
            CanIndexDriverConfiguration = new CanIndex(0x2020, 1, true, dtDriverConfigurationDisplayName);
            CanIndexMotorActualCurrent = new CanIndex(0x6401, 2, false, dtMotorBActualCurrentDisplayName);
            CanIndexActualVoltage12V = new CanIndex(0x6401, 3, false, dt12VActualVoltageDisplayName);
        }

        [CLSCompliant(false)]
        public DTZoomTurret(IDS301Device dev)
            : base(dev)
        {
            zoomTurretState = new ZoomTurretState();
            zoomTurretConfiguration = new TurretConfiguration();
            // Starts signaled, so a wait with no move pending returns at once.
            zoomPositionReachedEvent = new ManualResetEvent(true);
        }

        /// <summary>
        /// Processors are built before MakeDeviceStateCurrent requests the PDOs, so the responses
        /// already have handlers when they arrive.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            InitializeTransmitPdoProcessing();
            MakeDeviceStateCurrent();
            SetHardwareDeviceState(HardwareDeviceState.Initialized);
        }

        /// <summary>
        /// The MakeDeviceStateCurrent function will request and return the values of all the 
        /// IndexList and all the PDOs to make sure the instrument states CurrentState and HardwareDeviceState 
        /// are current. Do not call this function from a Transmit Pdo callback.
        /// For certain turret VarObjects, the device state must be made current since in some cases
        /// the ClearAllDataProcessorSignals conflicts with the RequestAllTransmitPDOs; after Transmit Pdo read
        /// request is sent, it is possible for ClearAllDataProcessorSignals to be called preventing the
        /// response Transmit Pdo from being set and thus results being obtained.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug(string.Format("ID: {0} DTZoomTurret MakeDeviceStateCurrent", NodeId.ToString("X")));
            }

            // Read first, because ConvertBytesToZoomPositions takes its entry count from this
            // configuration.
            zoomTurretConfiguration = GetZoomTurretConfiguration();

            ClearAllDataProcessorSignals();
            RequestAllTransmitPDOs();

            // An object not mapped to a transmit PDO never comes back from RequestAllTransmitPDOs,
            // so it is read from the dictionary and fed through the same change handler.
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexMotorStatus.Index, CanIndexMotorStatus.SubIndex))
            {
                OnZoomTurretStateChanged(new ZoomTurretStateChangedEventArgs(GetZoomMotorState()));
            }

            if (!Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexTurretActualPosition.Index, CanIndexTurretActualPosition.SubIndex))
            {
                OnZoomTurretPositionChanged(new TurretPositionChangedEventArgs(GetActualPosition()));
            }

            if (!Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexZoomTubePositionTable.Index, CanIndexZoomTubePositionTable.SubIndex))
            {
                zoomPositions = GetDeviceZoomPositionTable();
                OnZoomPositionTableChanged(new ZoomTurretPositionTableChangedEventArgs(zoomPositions));
            }

            // Waits with a limit of 2000 for the requested PDO data, and throws if that data is
            // not processed in time.
            bool result = WaitAllPdoDataProcessed(2000);

            if (!result)
            {
                throw new ApplicationException(string.Format("Unable to update status of DTZoomTurret ({0}).",
                    NodeId.ToString("X")));
            }
        }

        /// <summary>
        /// Reads one byte, so the result lies in 0 to 255.
        /// </summary>
        public int GetActualPosition()
        {
            return GetDeviceDictionaryByte(CanIndexTurretActualPosition);
        }

        /// <summary>
        /// The event is reset before the target is written, so a signal left over from an earlier
        /// move cannot end this wait early. The value is sent as one byte. On timeout the method
        /// throws and the target stays set.
        /// </summary>
        public void Move(int tubeId)
        {
            zoomPositionReachedEvent.Reset();
            zoomPositionTarget = tubeId;
            SetDeviceDictionaryValue(CanIndexTurretDesiredPostion, (byte)tubeId);
            bool result = WaitForZoomPositionReached(DefaultZoomPositionWaitTimeout);

            if (!result)
            {
                throw new TurretMoveTimeoutException(string.Format("Timed out waiting for turret (0x{0}) move to complete.",
                    NodeId.ToString("X")));
            }
        }

        /// <summary>
        /// Stores the result as current before queuing, so the position handler can complete it
        /// even if the turret arrives before MoveAsync starts. Exceptions from Move, a timeout
        /// included, complete the result with that exception.
        /// </summary>
        public IAsyncResult BeginMove(int tubeId, AsyncCallback callback, object asyncState)
        {
            AsyncResult result = new AsyncResult(callback, asyncState);
            currentMoveAsyncResult = result;

            AsyncMoveState state = new AsyncMoveState(result, tubeId);
            ThreadPool.QueueUserWorkItem(new WaitCallback(MoveAsync), state);
            
            return result;
        }

        /// <summary>
        /// A false bResult means EndInvoke timed out. The finally block runs either way: it drops
        /// the current result and clears the target, which sets the event and releases a Move still
        /// waiting on the pool thread. On timeout the result is completed with the new exception,
        /// which is then thrown.
        /// </summary>
        public void EndMove(IAsyncResult asyncResult)
        {
            AsyncResult result = (AsyncResult)asyncResult;

            bool bResult;
            try
            {
                result.EndInvoke(DefaultZoomPositionWaitTimeout, out bResult);
            }
            finally
            {
                currentMoveAsyncResult = null;
                ClearTargetPosition();
            }

            if (!bResult)
            {
                string message = string.Format("Timed out waiting for turret (0x{0}) move to complete.",
                    NodeId.ToString("X"));

                TurretMoveTimeoutException exception = new TurretMoveTimeoutException(message);
                result.SetAsCompleted(exception, false);
                throw exception;
            }
        }

        /// <summary>
        /// A false argument writes nothing.
        /// </summary>
        public void Jog(bool clockwise)
        {
            if (clockwise)
            {
                SetDeviceDictionaryValue(CanIndexTurretDesiredPostion, zoomTurretJogClockwisePositionBitMask);
            }
        }

        public void Home()
        {
            SetDeviceDictionaryValue(CanIndexTurretDesiredPostion, zoomTurretHomePositionBitMask);
        }

        /// <summary>
        /// An OctetString entry is read as bytes. Otherwise the 48-bit value comes back as a ulong,
        /// and BitConverter gives 8 bytes in platform order, low byte first on little-endian
        /// machines. Only the first Positions bytes are used: with 6 positions, bytes 0 to 5.
        /// </summary>
        public ZoomTurretPositionCollection GetDeviceZoomPositionTable()
        {
            byte[] bytes;

            VarObject varObject = Dictionary.VarObjects.GetVarObjectByIndex(CanIndexZoomTubePositionTable);
            if (varObject.DataType == (byte)DictionaryEntryDataType.OctetString)
            {
                bytes = GetDeviceDictionaryOctetString(CanIndexZoomTubePositionTable);
            }
            else
            {
                ulong tubeArray = GetDeviceDictionaryUInt48(CanIndexZoomTubePositionTable);
                bytes = BitConverter.GetBytes(tubeArray);
            }

            return ConvertBytesToZoomPositions(bytes);
        }

        /// <summary>
        /// Gets the Zoom Turret Motor B actual motor current
        /// </summary>
        [CLSCompliant(false)]
        public uint GetZoomMotorCurrent()
        {
            // The 16-bit reading is widened to uint.
            return GetDeviceDictionaryUInt16(CanIndexMotorActualCurrent);
        }

        /// <summary>
        /// Gets the Zoom Turret 12V Actual Voltage
        /// </summary>
        [CLSCompliant(false)]
        public uint Get12VActualVoltage()
        {
            return GetDeviceDictionaryUInt16(CanIndexActualVoltage12V);
        }

        /// <summary>
        /// Checks each of the seven objects this class reads or writes.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            VerifyCommunicationVarObject(CanIndexTurretDesiredPostion);
            VerifyCommunicationVarObject(CanIndexMotorStatus);
            VerifyCommunicationVarObject(CanIndexTurretActualPosition);
            VerifyCommunicationVarObject(CanIndexZoomTubePositionTable);
            VerifyCommunicationVarObject(CanIndexDriverConfiguration);
            VerifyCommunicationVarObject(CanIndexMotorActualCurrent);
            VerifyCommunicationVarObject(CanIndexActualVoltage12V);
        }

        #region PDO/EMCY Event Handling

        protected override void RegisterPdoEvents()
        {
            RegisterTrasmitPdos();
        }

        public event EventHandler<ZoomTurretStateChangedEventArgs> StateChanged;
        /// <summary>
        /// Runs only when the status differs from the cached one. While homing is in progress, a
        /// status that is not homing and is in position completes it. OnHomeComplete clears
        /// homeInProgress before the stored table is replayed, so the table event held back during
        /// homing now reaches listeners. When no home is in progress, a homing status starts one.
        /// Independently, the move bit raises move start or move complete, and those calls ignore
        /// repeats.
        /// </summary>
        protected void OnZoomTurretStateChanged(ZoomTurretStateChangedEventArgs e)
        {
            if (zoomTurretState != e.State)
            {
                zoomTurretState = e.State;

                if (homeInProgress)
                {
                    if (!zoomTurretState.Homing && zoomTurretState.InPosition)
                    {
                        OnHomeComplete(EventArgs.Empty);
                        OnZoomPositionTableChanged(new ZoomTurretPositionTableChangedEventArgs(zoomPositions));
                    }
                }
                else if (zoomTurretState.Homing)
                {
                    OnHomeStart(EventArgs.Empty);
                }

                if (e.State.MoveInProgress)
                {
                    OnMoveStart(EventArgs.Empty);
                }
                else
                {
                    OnMoveComplete(EventArgs.Empty);
                }

                if (StateChanged != null)
                {
                    StateChanged(this, e);
                }
            }
        }

        public event EventHandler MoveStart;
        /// <summary>
        /// Fires only on a transition from not moving to moving.
        /// </summary>
        protected void OnMoveStart(EventArgs e)
        {
            if (!moveInProgress)
            {
                moveInProgress = true;
                if (MoveStart != null)
                {
                    MoveStart(this, e);
                }
            }
        }

        public event EventHandler MoveComplete;
        /// <summary>
        /// Fires only when a move was marked as started.
        /// </summary>
        protected void OnMoveComplete(EventArgs e)
        {
            if (moveInProgress)
            {
                moveInProgress = false;
                if (MoveComplete != null)
                {
                    MoveComplete(this, e);
                }
            }
        }

        public event EventHandler HomeStart;
        /// <summary>
        /// Fires only on entering homing.
        /// </summary>
        protected void OnHomeStart(EventArgs e)
        {
            if (!homeInProgress)
            {
                homeInProgress = true;
                if (HomeStart != null)
                {
                    HomeStart(this, e);
                }
            }
        }

        public event EventHandler HomeComplete;
        /// <summary>
        /// Fires only when homing was marked as started.
        /// </summary>
        protected void OnHomeComplete(EventArgs e)
        {
            if (homeInProgress)
            {
                homeInProgress = false;
                if (HomeComplete != null)
                {
                    HomeComplete(this, e);
                }
            }
        }

        public event EventHandler TargetPositionReached;
        protected void OnTargetPositionReached(EventArgs e)
        {
            if (TargetPositionReached != null)
            {
                TargetPositionReached(this, e);
            }
        }

        public event EventHandler<TurretPositionChangedEventArgs> PositionChanged;
        /// <summary>
        /// Ignores repeated positions. When the new position equals the target, the pending async
        /// move is completed. ClearTargetPosition then sets the target to -1 and signals Move's
        /// wait. TargetPositionReached is raised before PositionChanged.
        /// </summary>
        protected void OnZoomTurretPositionChanged(TurretPositionChangedEventArgs e)
        {
            if (zoomTurretActualPosition != e.Position)
            {
                zoomTurretActualPosition = e.Position;

                if (zoomPositionTarget == zoomTurretActualPosition)
                {
                    if (currentMoveAsyncResult != null)
                    {
                        currentMoveAsyncResult.SetAsCompleted(null, false);
                    }

                    ClearTargetPosition();

                    OnTargetPositionReached(EventArgs.Empty);
                }

                if (PositionChanged != null)
                {
                    PositionChanged(this, e);
                }
            }
        }

        public event EventHandler<ZoomTurretPositionTableChangedEventArgs> PositionTableChanged;
        /// <summary>
        /// The table is stored even during homing, so that OnZoomTurretStateChanged can replay the
        /// latest one.
        /// </summary>
        protected void OnZoomPositionTableChanged(ZoomTurretPositionTableChangedEventArgs e)
        {
            zoomPositions = e.Positions;

            if (PositionTableChanged != null && !homeInProgress) // Delay sending event to clients during home.
            {
                PositionTableChanged(this, e);
            }
        }
        #endregion

        #region Emergency Messages
        protected override void RegisterCanEmcyEvents()
        {
        }
        #endregion

        #region Transmit Pdo Variables
        /// <summary>
        /// Rebuilds the processors from each enabled transmit map, and only status, actual position
        /// and position table get handlers. The processor variable keeps its value across the
        /// objects of one map, so the Contains check stops the same processor from being added
        /// again for a later unmatched object.
        /// </summary>
        private void InitializeTransmitPdoProcessing()
        {
            InnerTransmitPdoDataProcessors.Clear();
            foreach (PdoMap transmitPdoMap in Dictionary.TransmitPdoMaps)
            {
                PdoDataProcessor processor = null;
                if (transmitPdoMap.IsEnabled)
                {
                    PdoVarObjectCollection varObjects = transmitPdoMap.PdoVarObjects;

                    foreach (PdoVarObject varObject in varObjects)
                    {
                        if ((CanIndexMotorStatus.Index == varObject.MappedObject.Index) &&
                            (CanIndexMotorStatus.SubIndex == varObject.MappedObject.SubIndex))
                        {
                            processor = new PdoDataProcessor(varObject, OnReceiveZoomTurretState);
                        }
                        else if ((CanIndexTurretActualPosition.Index == varObject.MappedObject.Index) &&
                            (CanIndexTurretActualPosition.SubIndex == varObject.MappedObject.SubIndex))
                        {
                            processor = new PdoDataProcessor(varObject, OnReceiveZoomTurretActualPosition);
                        }
                        else if ((CanIndexZoomTubePositionTable.Index == varObject.MappedObject.Index) &&
                            (CanIndexZoomTubePositionTable.SubIndex == varObject.MappedObject.SubIndex))
                        {
                            processor = new PdoDataProcessor(varObject, OnReceiveZoomTurretPositionTable);
                        }

                        if (processor != null && !InnerTransmitPdoDataProcessors.Contains(processor))
                        {
                            InnerTransmitPdoDataProcessors.Add(processor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers every enabled transmit map by its COB-ID.
        /// </summary>
        private void RegisterTrasmitPdos()
        {
            foreach (PdoMap transmitPdoMap in Dictionary.TransmitPdoMaps)
            {
                if (transmitPdoMap.IsEnabled)
                {
                    RegisterPdoWithDataProcessorFramework(new Pdo(transmitPdoMap.CobId, 0));
                }
            }
        }
        #endregion

        #region Transmit Pdo Data Processing
        /// <summary>
        /// The first extracted byte is the raw status; null data is ignored.
        /// </summary>
        private void OnReceiveZoomTurretState(object sender, DataProcessorEventArgs e)
        {
            byte[] rawData = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (rawData != null)
            {
                OnZoomTurretStateChanged(new ZoomTurretStateChangedEventArgs(new ZoomTurretState(rawData[0])));
            }
        }

        /// <summary>
        /// The first extracted byte is the position, 0 to 255.
        /// </summary>
        private void OnReceiveZoomTurretActualPosition(object sender, DataProcessorEventArgs e)
        {
            byte[] rawData = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (rawData != null)
            {
                OnZoomTurretPositionChanged(new TurretPositionChangedEventArgs(Convert.ToInt32(rawData[0])));
            }
        }

        /// <summary>
        /// The whole extracted array becomes the table, cut or padded to the configured count.
        /// </summary>
        private void OnReceiveZoomTurretPositionTable(object sender, DataProcessorEventArgs e)
        {
            byte[] rawData = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (rawData != null)
            {
                OnZoomPositionTableChanged(new ZoomTurretPositionTableChangedEventArgs(ConvertBytesToZoomPositions(rawData)));
            }
        }

        #endregion

        #region Private Functions
        private ushort GetDriverConfigurationRegister()
        {
            return GetDeviceDictionaryUInt16(CanIndexDriverConfiguration);
        }

        /// <summary>
        /// The inner catch hands Move's failures to the caller's AsyncResult. The outer catch only
        /// logs, so nothing escapes on the pool thread. An argument that is not an AsyncMoveState
        /// does nothing.
        /// </summary>
        private void MoveAsync(object asyncMoveState)
        {
            try
            {
                AsyncMoveState moveState = asyncMoveState as AsyncMoveState;

                if (moveState != null)
                {
                    try
                    {
                        Move(moveState.TargetPosition);
                    }
                    catch (Exception ex)
                    {
                        moveState.AsyncResult.SetAsCompleted(ex, false);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Error Loading Data QueueUserWorkItem", ex);
            }
        }

        private bool WaitForZoomPositionReached()
        {
            return WaitForZoomPositionReached(Timeout.Infinite);
        }

        /// <summary>
        /// WaitOne returns false when the timeout elapses before the event is set.
        /// </summary>
        private bool WaitForZoomPositionReached(int timeout)
        {
            bool result = zoomPositionReachedEvent.WaitOne(timeout, false);

            return result;
        }

        /// <summary>
        /// The ref flag ensures Exit runs only if Enter took the lock. The target is cleared before
        /// the event is set, so a released waiter sees no target.
        /// </summary>
        private void ClearTargetPosition()
        {
            bool lockAcquired = false;
            try
            {
                Monitor.Enter(moveSyncObject, ref lockAcquired);
                zoomPositionTarget = -1;
                zoomPositionReachedEvent.Set();
            }
            finally
            {
                if (lockAcquired == true)
                {
                    Monitor.Exit(moveSyncObject);
                }
            }


        }

        private ZoomTurretState GetZoomMotorState()
        {
            byte rawDeviceState = GetDeviceDictionaryByte(CanIndexMotorStatus);
            return new ZoomTurretState(rawDeviceState);
        }

        /// <summary>
        /// The cast keeps only the low 8 bits of the register: 0x1234 becomes 0x34.
        /// </summary>
        private TurretConfiguration GetZoomTurretConfiguration()
        {
            ushort rawConfiguration = GetDriverConfigurationRegister();
            return new TurretConfiguration((byte)rawConfiguration);
        }

        /// <summary>
        /// Always returns exactly Positions entries, numbered from 1. Missing bytes are filled with
        /// 0xF: with 6 positions and 4 bytes, entries 1 to 4 come from the bytes and entries 5 and
        /// 6 get 0xF. A count of 0 gives an empty collection.
        /// </summary>
        private ZoomTurretPositionCollection ConvertBytesToZoomPositions(byte[] bytes)
        {
            ZoomTurretPositionCollection positions = new ZoomTurretPositionCollection();

            for (int i = 0; i < zoomTurretConfiguration.Positions; i++)
            {
                ZoomTurretPosition position;
                if (bytes.Length > i)
                {
                    position = new ZoomTurretPosition(bytes[i], i + 1);
                }
                else
                {
                    position = new ZoomTurretPosition(0xF, i + 1);
                }

                positions.Add(position);
            }

            return positions;
        }

        /// <summary>
        /// Carries the AsyncResult and target tube to the pool thread for MoveAsync.
        /// </summary>
        private class AsyncMoveState
        {
            private AsyncResult result;
            private int position;

            public AsyncMoveState(AsyncResult asyncResult, int targetPosition)
            {
                result = asyncResult;
                position = targetPosition;
            }

            public AsyncResult AsyncResult
            {
                get
                {
                    return result;
                }
            }

            public int TargetPosition
            {
                get
                {
                    return position;
                }
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Throws before initialization; afterwards returns the cached status without reading the
        /// device.
        /// </summary>
        public ZoomTurretState ZoomTurretDeviceState
        {
            get
            {
                string message;

                if (!IsInitialized)
                {
                    message = string.Format("DualtTurret ({0}) is not initialized.",
                       NodeId.ToString("X"));

                    throw new InvalidOperationException(message);
                }

                return zoomTurretState;
            }
        }

        /// <summary>
        /// Throws before initialization; afterwards returns the configuration last read by
        /// MakeDeviceStateCurrent.
        /// </summary>
        public TurretConfiguration TurretConfiguration
        {
            get
            {
                string message;

                if (!IsInitialized)
                {
                    message = string.Format("DualtTurret ({0}) is not initialized.",
                       NodeId.ToString("X"));

                    throw new InvalidOperationException(message);
                }

                return zoomTurretConfiguration;
            }
        }
        #endregion
    }
}
