/*
 * Drives a CAN node that moves to a raw target position or to a numbered turret slot, and that can
 * be homed. It reads and writes the node's object dictionary entries and follows its status word.
 * During initialization a data processor is attached to whichever enabled transmit PDO maps the
 * status-word entry. Received words then flow through OnReceiveState into OnStatusWordChanged,
 * which compares each new word with the cached m_Status. That comparison raises the move and home
 * start and complete events and completes the pending AsyncResult that the Begin/End pairs share
 * through fields. MakeDeviceStateCurrent fills the cached position, turret table and remote-enable
 * flag that TurretPosition, BeginMove, BeginMoveTurret and LockMotor rely on.
 */
using System;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.EllalinCan.Utility;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Device.IpsMotor
{
    [ActivationFactory("IpsMotor", false)]
    public class IpsMotorDriver : CanNode
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(IpsMotorDriver));

        #region CONSTANTS

        /// <summary>
        /// Object dictionary entries used by this driver. The turret table entry is only a
        /// template: GetTurretTable and SetTurretTable copy it and replace the sub-index for each
        /// slot.
        /// </summary>
        private static readonly CanIndex CanIndexTargetPosition = new CanIndex(0x2000, 0x00, true, "Target Position");
        private static readonly CanIndex CanIndexControlWord = new CanIndex(0x2001, 0x00, true, "Control");
        private static readonly CanIndex CanIndexStatusWord = new CanIndex(0x2002, 0x00, true, "Status");
        private static readonly CanIndex CanIndexTurretPosition = new CanIndex(0x2004, 0x00, true, "Turret Position");
        private static readonly CanIndex CanIndexNumberTurretPositions = new CanIndex(0x2005, 0x00, true, "Number Of Turret Position");
        private static readonly CanIndex CanIndexTurretTable = new CanIndex(0x2006, 0x00, true, "Turret Position Table");
        private static readonly CanIndex CanIndexRemoteEnable = new CanIndex(0x2044, 0x08, true, "Remote Enable");

        /// <summary>
        /// Timeouts in milliseconds. EndMove and EndMoveTurret wait for DefaultMoveTimeout, and
        /// EndHome waits for DefaultHomeTimeout.
        /// </summary>
        public const int DefaultHomeTimeout = 30000; // milleseconds
        public const int DefaultMoveTimeout = 30000; // milleseconds

        const string DisplayNameTargetPosition = "Target Position";
        const string DisplayNameControlWord = "Control";
        const string DisplayNameStatusWord = "Status";
        const string DisplayNameTurretPosition = "Turret Position";
        const string DisplayNameNumberTurretPositions = "Number Of Turret Position";
        const string DisplayNameTurretTable = "Turret Position Table";
        const string DisplayNameRemoteEnable = "Remote Enable";

        #endregion

        #region PRIVATE/PROTECTED MEMBER VARIABLES

        /// <summary>
        /// m_Status is the last status word accepted by OnStatusWordChanged. m_Control is the
        /// control word object that BeginHome modifies and writes; it starts at 0.
        /// </summary>
        IpsMotorStatus m_Status;
        IpsMotorControl m_Control;

        /// <summary>
        /// Cached copy of the remote-enable entry. IsLocked returns its inverse, and LockMotor uses
        /// it to skip writes that would change nothing.
        /// </summary>
        bool m_RemoteEnabled;

        TurretConfiguration m_TurretConfiguration;

        /// <summary>
        /// m_MoveInProgress and m_HomeInProgress make each start and complete event fire once per
        /// operation. m_HomeRequested is set by BeginHome so that the next moving status counts as
        /// the start of homing.
        /// </summary>
        bool m_MoveInProgress;
        bool m_HomeInProgress;
        bool m_HomeRequested;

        /// <summary>
        /// Pending results of the current move and home. Only one of each is tracked, so a second
        /// Begin call before the first ends replaces the stored result.
        /// </summary>
        AsyncResult m_CurrentMoveAsyncResult;
        ManualResetEvent m_HomeCompletedEvent;
        AsyncResult m_CurrentHomeAsyncResult;

        /// <summary>
        /// m_CurrentPosition is the target position last read from the device and is refreshed when
        /// a move completes. m_TurretTable holds the target position of each turret slot; index 0
        /// is slot 1.
        /// </summary>
        int m_CurrentPosition;
        int[] m_TurretTable;

        #endregion

        #region Events

        public event EventHandler MoveStart;

        public event EventHandler MoveComplete;

        public event EventHandler HomeStart;

        public event EventHandler HomeComplete;

        public event EventHandler<IpsMotorStatusEventArgs> StateChanged;

        #endregion

        #region Constructors
        [CLSCompliant(false)]
        public IpsMotorDriver(IDS301Device dev)
            : base(dev)
        {
            // The home event starts unsignaled. The control word starts at zero until BeginHome
            // sets the home request on it.
            m_HomeCompletedEvent = new ManualResetEvent(false);
            m_Control = new IpsMotorControl(0);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// This method is used to initialize the device, and place it into a know operational state.
        /// </summary>
        protected override void InitializeImplementation()
        {
            // Processors must be installed before MakeDeviceStateCurrent requests the transmit
            // PDOs, so the replies reach OnReceiveState. The device is marked Operational only if
            // that refresh did not throw.
            base.InitializeImplementation();

            //Start listening for TransmitPDOs so we keep track of the state
            this.InitializeTransmitPdoProcessing();
            this.MakeDeviceStateCurrent();
            this.SetHardwareDeviceState(HardwareDeviceState.Operational);
        }

        /// <summary>
        /// This method is used to get the current state from the hardware registers
        /// to make sure that software indictors accurately reflect the state of the hardware.
        /// This method could be used in a device that uses RxTPDO, or SDO to interact with the
        /// device.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format("ID: {0} IpsMotorDriver MakeDeviceStateCurrent",
                                        NodeId.ToString("X")));
            }


            // Reads the configuration, target position, turret table and remote-enable state
            // directly from the dictionary, refreshing every cached field.
            this.m_TurretConfiguration = GetTurretConfiguration();
            this.m_CurrentPosition = GetTargetPosition();
            this.m_TurretTable = this.GetTurretTable();
            this.m_RemoteEnabled = this.GetRemoteEnabledState();

            // Clears earlier signals before requesting every transmit PDO, so the wait below
            // counts only the replies to this request.
            this.ClearAllDataProcessorSignals();
            this.RequestAllTransmitPDOs();

            // When the status word is not PDO-mapped, no PDO will ever deliver it. It is read
            // directly instead and pushed through the same change handling, so m_Status is still
            // set.
            if (!this.Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexStatusWord.Index, CanIndexStatusWord.SubIndex))
            {
                this.m_Status = this.GetCurrentMotorStatus();
                this.OnStatusWordChanged(new IpsMotorStatusEventArgs(this.m_Status));
            }

            // Waits up to 2000 ms for all requested PDO data to be processed. On failure it throws
            // ApplicationException, which aborts initialization.
            bool pdoReceiveSuccess = WaitAllPdoDataProcessed(2000);
            if (!pdoReceiveSuccess)
            {
                String stringText = String.Format("Unable to update status of HRTurret ({0}).", NodeId.ToString("X"));
                throw new ApplicationException(stringText);
            }
        }

        /// <summary>
        /// This method is used to verify that the device is configured to operate the way the host expects.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            //Since this is not a dynamically configured device, just return.
            return;
        }

        /// <summary>
        /// This method is used to setup the RxTPDO event callbacks.  
        /// </summary>
        protected override void RegisterPdoEvents()
        {
            // Registers the COB-ID of each enabled transmit PDO map with the data-processor
            // framework.
            RegisterTrasmitPdos();
        }

        /// <summary>
        /// This method is used to setup the event callbacks for when EMCY messages are received.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {
            // No EMCY handlers are registered for this device.
            return;
        }

        public IpsMotorStatus MotorStatus
        {
            get { return m_Status; }
        }

        public int TargetPosition
        {
            get { return m_CurrentPosition; }
        }

        /// <summary>
        /// Maps the cached target position back to a 1-based slot by linear search. For example,
        /// with table {100, 250, 400}, a position of 250 returns 2 and a position of 300 returns 0.
        /// </summary>
        public int TurretPosition
        {
            get
            {
                for (int curPosition = 0; curPosition < m_TurretTable.Length; curPosition++)
                {
                    if (m_TurretTable[curPosition] == m_CurrentPosition)
                        return curPosition + 1;
                }
                return 0;
            }
        }

        public bool IsHomed
        {
            get { return m_Status.IsHomed; }
        }

        public bool IsLocked
        {
            // Locked means remote enable is off.
            get { return (!m_RemoteEnabled); }
        }

        public TurretConfiguration TurretConfiguration
        {
            get { return m_TurretConfiguration; }
        }

        /// <summary>
        /// Synchronously move to the specified position.
        /// </summary>
        /// <param name="position"></param>
        public void Move(int position)
        {
            // Blocks until the move completes or DefaultMoveTimeout expires, and throws
            // MoveTimeoutException on timeout.
            IAsyncResult res = BeginMove(position, null, null);
            EndMove(res);
        }

        /// <summary>
        /// If the cached position already equals the request, the result is completed at once and
        /// nothing is written. Otherwise the result is stored before the target is written, so a
        /// status PDO arriving right after the write finds it to complete.
        /// </summary>
        public IAsyncResult BeginMove(int position, AsyncCallback callback, object asyncState)
        {
            AsyncResult result = new AsyncResult(callback, asyncState);
            if (m_CurrentPosition != position)
            {
                m_CurrentMoveAsyncResult = result;
                SetTargetPosition(position);
            }
            else
            {
                result.SetAsCompleted(null, true);
            }
            return result;
        }

        /// <summary>
        /// Waits on the result for up to DefaultMoveTimeout. The shared field is cleared whatever
        /// happens. On timeout the result is completed with a MoveTimeoutException, and the same
        /// exception is thrown to the caller.
        /// </summary>
        public void EndMove(IAsyncResult asyncResult)
        {
            AsyncResult result = (AsyncResult)asyncResult;
            try
            {
                Boolean completed = false;
                try
                {
                    result.EndInvoke(DefaultMoveTimeout, out completed);
                }
                finally
                {
                    m_CurrentMoveAsyncResult = null;
                }
                if (!completed)
                {
                    string message = string.Format("Timed out waiting for stepper motor (0x{0}) move to complete.",
                                                    NodeId.ToString("X"));
                    MoveTimeoutException ex = new MoveTimeoutException(message);
                    result.SetAsCompleted(ex, false);
                    throw ex;
                }
            }
            finally
            {
                m_CurrentMoveAsyncResult = null;
            }
        }

        private void SetTargetPosition(int position)
        {
            // Writes the raw 32-bit target. Movement itself is reported back through the status
            // word.
            SetDeviceDictionaryValue(CanIndexTargetPosition, position);
        }

        public int GetTargetPosition()
        {
            // Reads the device rather than the cache. OnMoveComplete uses it to refresh
            // m_CurrentPosition.
            return GetDeviceDictionaryInt32(CanIndexTargetPosition);
        }

        /// <summary>
        /// Synchronously move to the specified turret position.
        /// </summary>
        /// <param name="position"></param>
        public void MoveTurret(int position)
        {
            IAsyncResult res = BeginMoveTurret(position, null, null);
            EndMoveTurret(res);
        }

        public IAsyncResult BeginMoveTurret(int position, AsyncCallback callback, object asyncState)
        {
            AsyncResult result = new AsyncResult(callback, asyncState);
            // position is a 1-based slot, so slot 3 is checked against m_TurretTable[2]. Slot 0,
            // or a slot above the table length, throws IndexOutOfRangeException. The slot number,
            // not a raw target, is then written to the turret-position entry.
            if (m_CurrentPosition != m_TurretTable[position - 1])
            {
                m_CurrentMoveAsyncResult = result;
                SetTurretPosition(position);
            }
            else
            {
                result.SetAsCompleted(null, true);
            }
            return result;
        }

        /// <summary>
        /// Same wait, cleanup and timeout handling as EndMove, with its own message.
        /// </summary>
        public void EndMoveTurret(IAsyncResult asyncResult)
        {
            AsyncResult result = (AsyncResult)asyncResult;
            try
            {
                Boolean completed = false;
                try
                {
                    result.EndInvoke(DefaultMoveTimeout, out completed);
                }
                finally
                {
                    m_CurrentMoveAsyncResult = null;
                }
                if (!completed)
                {
                    string message = string.Format("Timed out waiting for (0x{0}) move to complete.",
                                                    NodeId.ToString("X"));
                    MoveTimeoutException ex = new MoveTimeoutException(message);
                    result.SetAsCompleted(ex, false);
                    throw ex;
                }
            }
            finally
            {
                m_CurrentMoveAsyncResult = null;
            }
        }

        private void SetTurretPosition(int position)
        {
            // The slot number is written as a single byte.
            SetDeviceDictionaryValue(CanIndexTurretPosition, (byte)position);
        }

        public int GetTurretPosition()
        {
            return GetDeviceDictionaryByte(CanIndexTurretPosition);
        }

        /// <summary>
        /// Writes the slot count and re-reads the configuration. m_TurretTable is not refreshed
        /// here; SetTurretTable does that after writing the entries.
        /// </summary>
        public void SetNumberOfTurretPositions(int positions)
        {
            SetDeviceDictionaryValue(CanIndexNumberTurretPositions, (byte)positions);
            m_TurretConfiguration = GetTurretConfiguration();
        }

        /// <summary>
        /// Get the IPS motor turret table, one entry per turret position.
        /// </summary>
        /// <returns>
        /// The target position of each turret position.
        /// </returns>
        public int[] GetTurretTable()
        {
            // Reads the slot count first, then one 32-bit entry per slot at sub-indices 1 to n.
            // For example, 3 positions read sub-indices 1, 2 and 3. A fresh copy of the template
            // is made each time so the static entry is never altered.
            int numPositions = GetNumberOfTurretPositions();
            int[] turretPositionTable = new int[numPositions];

            for (int i = 0; i < turretPositionTable.Length; i++)
            {
                CanIndex canIndexTurretTable = new CanIndex(CanIndexTurretTable);
                canIndexTurretTable.SubIndex = (byte)(i + 1);
                turretPositionTable[i] = GetDeviceDictionaryInt32(canIndexTurretTable);
            }

            return turretPositionTable;
        }

        /// <summary>
        /// The count is written before the entries. The table is then read back so the cache
        /// matches what the device holds.
        /// </summary>
        public void SetTurretTable(int[] table)
        {
            SetNumberOfTurretPositions(table.Length);

            for (int i = 0; i < table.Length; i++)
            {
                CanIndex canIndexTurretTable = new CanIndex(CanIndexTurretTable);
                canIndexTurretTable.SubIndex = (byte)(i + 1);
                SetDeviceDictionaryValue(canIndexTurretTable, table[i]);
            }
            m_TurretTable = GetTurretTable();
        }

        /// <summary>
        /// Blocks until homing completes or DefaultHomeTimeout expires, and throws
        /// HomeTimeoutException on timeout.
        /// </summary>
        public void Home()
        {
            IAsyncResult res = BeginHome(null, null);
            EndHome(res);
        }

        public IAsyncResult BeginHome(AsyncCallback callback, object asyncState)
        {
            AsyncResult result = new AsyncResult(callback, asyncState);
            // The flags and the stored result are set before the control word is written. This way
            // the first moving status after the write is recognised as the start of homing.
            m_HomeRequested = true;
            m_HomeCompletedEvent.Reset();
            m_CurrentHomeAsyncResult = result;
            m_Control.SetHome();
            SetControlWord(m_Control);
            return result;
        }

        /// <summary>
        /// Waits for up to DefaultHomeTimeout. The finally block clears the result and both home
        /// flags whether homing completed, timed out or threw, so the next BeginHome starts from a
        /// clean state.
        /// </summary>
        public void EndHome(IAsyncResult asyncResult)
        {
            AsyncResult result = (AsyncResult)asyncResult;
            try
            {
                Boolean completed = false;
                try
                {
                    result.EndInvoke(DefaultHomeTimeout, out completed);
                }
                finally
                {
                    m_CurrentHomeAsyncResult = null;
                }
                if (!completed)
                {
                    string message = string.Format("Timed out waiting for stepper motor (0x{0}) home to complete.",
                                                            NodeId.ToString("X"));
                    HomeTimeoutException ex = new HomeTimeoutException(message);
                    result.SetAsCompleted(ex, false);
                    throw ex;
                }
            }
            finally
            {
                m_CurrentHomeAsyncResult = null;
                m_HomeInProgress = false;
                m_HomeRequested = false;
            }
        }
        #endregion

        #region PROTECTED METHODS

        /// <summary>
        /// This method is used to push state changes of the stepper motor to listeners.  It is intended
        /// to be fired by the StatusWord change processing method.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnStatusWordChanged(IpsMotorStatusEventArgs e)
        {
            //Process Motor Move and Homing Events
            if (!m_Status.IsMoving && e.StatusWord.IsMoving)
                this.OnMoveStart(EventArgs.Empty);
            else if (e.StatusWord.InPosition)
                this.OnMoveComplete(EventArgs.Empty);
            // Homing starts when a moving status arrives while a home is requested, and it
            // completes when in-position is reported while homing. The move checks above compare
            // against the old m_Status, which is why m_Status is replaced only below, after them.
            if (e.StatusWord.IsMoving && m_HomeRequested)
                this.OnHomeStart(EventArgs.Empty);
            else if (e.StatusWord.InPosition && m_HomeInProgress)
                this.OnHomeComplete(EventArgs.Empty);


            //Process StatusWord for any change
            if (this.m_Status != e.StatusWord)
            {
                // The trace shows the old and new raw words in hex before the cache is
                // overwritten.
                if (Log.IsTraceEnabled)
                {
                    string message = string.Format("ID:{0} StateChanged - current: {1}, new: {2}",
                                                    NodeId.ToString("X"),
                                                    this.m_Status.StatusWord.ToString("X"),
                                                    e.StatusWord.StatusWord.ToString("X"));
                    Log.Trace(message);
                }
                // The cache is updated before StateChanged fires, so handlers that read
                // MotorStatus see the new word.
                this.m_Status = e.StatusWord;
                if (this.StateChanged != null)
                    this.StateChanged(this, e);
            }
        }

        /// <summary>
        /// Fires MoveStart only once per move; repeated moving statuses are ignored while the flag
        /// is set.
        /// </summary>
        protected void OnMoveStart(EventArgs e)
        {
            if (!m_MoveInProgress)
            {
                if (Log.IsTraceEnabled) Log.TraceFormat("OnMoveStart, ID:{0}.", NodeId.ToString("X"));
                m_MoveInProgress = true;
                EventDispatcher.Fire(this.MoveStart, this, e);
            }
        }

        /// <summary>
        /// Acts only after a start was seen. A move whose moving state is never reported is not
        /// completed here, and its End call waits for the timeout. The target is re-read from the
        /// device so later TurretPosition and BeginMove checks compare against the final position.
        /// </summary>
        protected void OnMoveComplete(EventArgs e)
        {
            if (m_MoveInProgress)
            {
                if (Log.IsTraceEnabled)
                    Log.TraceFormat("OnMoveComplete, ID:{0}.", NodeId.ToString("X"));
                m_MoveInProgress = false;
                if (m_CurrentMoveAsyncResult != null)
                    m_CurrentMoveAsyncResult.SetAsCompleted(null, false);
                m_CurrentPosition = GetTargetPosition();
                EventDispatcher.Fire(this.MoveComplete, this, e);
            }
        }

        /// <summary>
        /// Fires HomeStart once per home and resets the completion event for this run.
        /// </summary>
        protected void OnHomeStart(EventArgs e)
        {
            if (!m_HomeInProgress)
            {
                if (Log.IsTraceEnabled) Log.TraceFormat("OnHomeStart, ID:{0}.", NodeId.ToString("X"));
                m_HomeInProgress = true;
                m_HomeCompletedEvent.Reset();
                EventDispatcher.Fire(this.HomeStart, this, e);
            }
        }

        /// <summary>
        /// Clears both home flags, signals the event and completes any pending home result before
        /// raising HomeComplete.
        /// </summary>
        protected void OnHomeComplete(EventArgs e)
        {
            if (m_HomeInProgress)
            {
                if (Log.IsTraceEnabled)
                    Log.TraceFormat("OnHomeComplete, ID:{0}.", NodeId.ToString("X"));
                m_HomeRequested = false;
                m_HomeInProgress = false;
                m_HomeCompletedEvent.Set();
                if (m_CurrentHomeAsyncResult != null)
                    m_CurrentHomeAsyncResult.SetAsCompleted(null, false);
                EventDispatcher.Fire(this.HomeComplete, this, e);
            }
        }

        /// <summary>
        /// Lock and Unlock both go through LockMotor, which writes only when the state would
        /// change.
        /// </summary>
        public void Lock()
        {
            LockMotor(true);
        }

        public void Unlock()
        {
            LockMotor(false);
        }

        private bool GetRemoteEnabledState()
        {
            // Any non-zero byte counts as enabled.
            return (GetDeviceDictionaryByte(CanIndexRemoteEnable) != 0);
        }

        private void LockMotor(bool locked)
        {
            // Returns when the cache already matches the request. For example, Lock() with
            // m_RemoteEnabled false returns without writing.
            if (m_RemoteEnabled != locked)
                return;

            m_RemoteEnabled = !locked;
            // Locking writes 0 and unlocking writes 1. The cache is updated before the write.
            byte ObjValue = (locked) ? (byte)0x00 : (byte)0x01;
            SetDeviceDictionaryValue(CanIndexRemoteEnable, ObjValue);
        }

        #endregion

        #region PRIVATE METHODS
        private void OnReceiveState(Object sender, DataProcessorEventArgs e)
        {
            // Pulls this object's bytes out of the PDO and ignores the PDO when nothing is
            // extracted. The first two bytes are read as a UInt16 using BitConverter's machine
            // byte order.
            Byte[] pdoData = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (pdoData != null)
            {
                UInt16 statusWord = BitConverter.ToUInt16(pdoData, 0);
                OnStatusWordChanged(new IpsMotorStatusEventArgs(new IpsMotorStatus(statusWord)));
            }
        }
        #endregion
        #region PROTECTED METHODS

        protected IpsMotorStatus GetCurrentMotorStatus()
        {
            // Reads the status word directly from the dictionary. It is used when no transmit PDO
            // carries it.
            int statusWord = GetDeviceDictionaryUInt16(CanIndexStatusWord);
            return new IpsMotorStatus(statusWord);
        }

        protected void SetControlWord(IpsMotorControl controlWord)
        {
            // Logs the cached m_Control next to the value being written. BeginHome passes
            // m_Control itself, so both show the same word.
            if (Log.IsTraceEnabled)
            {
                string message = string.Format("ID: {0} SetControlWord current: {1} new: {2}",
                                                NodeId.ToString("X"),
                                                this.m_Control.ControlWord.ToString("X"),
                                                controlWord.ControlWord.ToString("X"));
                Log.Trace(message);
            }
            // Convert.ToByte throws OverflowException for values above 255 rather than truncating
            // them.
            byte cw = Convert.ToByte(controlWord.ControlWord);
            SetDeviceDictionaryValue(CanIndexControlWord, cw);
        }

        protected override void Dispose(bool disposeManagedResources)
        {
            // The handlers are dropped and the wait handle disposed in finally, so this runs even
            // when the base Dispose throws.
            try
            {
                base.Dispose(disposeManagedResources);
            }
            finally
            {
                if (disposeManagedResources)
                {
                    this.HomeComplete = null;
                    this.HomeStart = null;
                    this.MoveStart = null;
                    this.MoveComplete = null;
                    this.StateChanged = null;
                    m_HomeCompletedEvent.Dispose();
                }
            }
        }
        #endregion

        #region PRIVATE METHODS
        private TurretConfiguration GetTurretConfiguration()
        {
            // Builds a configuration byte with the motorized bit always set. For example, 6
            // positions give 0x86, which TurretConfiguration reads as motorized with 6 positions.
            // A count above 127 makes Convert.ToByte throw.
            byte positions = (byte)GetNumberOfTurretPositions();

            byte configuration = Convert.ToByte(0x80 + positions);
            return new TurretConfiguration(configuration);
        }

        private int GetNumberOfTurretPositions()
        {
            return GetDeviceDictionaryByte(CanIndexNumberTurretPositions);
        }

        private void RegisterTrasmitPdos()
        {
            // Only enabled maps are registered, which matches the maps
            // InitializeTransmitPdoProcessing scans.
            foreach (PdoMap map in this.Dictionary.TransmitPdoMaps)
            {
                if (map.IsEnabled)
                    RegisterPdoWithDataProcessorFramework(new Pdo(map.CobId, 0));
            }
        }

        private void InitializeTransmitPdoProcessing()
        {
            // Clears existing processors so repeated initialization does not stack handlers.
            this.InnerTransmitPdoDataProcessors.Clear();

            foreach (PdoMap map in this.Dictionary.TransmitPdoMaps)
            {
                // dp is declared once per map, so after the status word is found it stays set for
                // the remaining mapped objects. The Contains check keeps it from being added more
                // than once.
                PdoDataProcessor dp = null;
                if (map.IsEnabled)
                {
                    PdoVarObjectCollection pvoc = map.PdoVarObjects;
                    foreach (PdoVarObject pvo in pvoc)
                    {
                        if (CanIndexStatusWord.Index == pvo.MappedObject.Index && CanIndexStatusWord.SubIndex == pvo.MappedObject.SubIndex)
                        {
                            dp = new PdoDataProcessor(pvo, new EventHandler<DataProcessorEventArgs>(OnReceiveState));
                        }
                        if (dp != null)
                        {
                            if (!this.InnerTransmitPdoDataProcessors.Contains(dp))
                                this.InnerTransmitPdoDataProcessors.Add(dp);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
