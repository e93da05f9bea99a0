/*
 * Models a stabilized laser CAN node whose state comes from a status byte delivered in transmit
 * PDOs. During initialization it builds a data processor for the mapped status word, requests all
 * transmit PDOs and waits for their data, and then marks the device Configured. Each received
 * status byte is turned into a StabilizedLaserStatus, and when it differs from the cached m_Status
 * the cache is replaced and LockedChanged and StateChanged are raised. Control words are written
 * through the device dictionary, and the last value written is kept in m_Control.
 */
using System;
using System.Threading;

using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// Registers the class with the activation factory under the name "StabilizedLaser", so
    /// EllalinCanOpenNetworkFactory can build it from a node's configured type.
    /// </summary>
    [ActivationFactory("StabilizedLaser", false)]
    public class StabilizedLaser : CanNode
    {
        #region Data Members
        static readonly ILog Log = LogManager.GetLogger(typeof(StabilizedLaser));

        #region Index Constants
        /// <summary>
        /// Status and control registers are separate objects at 0x2000 and 0x2001, both at
        /// sub-index 0; the status word must be PDO mapped for this node to initialize.
        /// </summary>
        readonly static CanIndex CanIndexControlWord = new CanIndex(0x2001, 0, true, "Control Register");
        readonly static CanIndex CanIndexStatusWord = new CanIndex(0x2000, 0, true, "Status Register");
        /// <summary>
        /// Serial number and operating hours share index 0x2012 and differ only by sub-index, 1 and
        /// 2.
        /// </summary>
        readonly static CanIndex CanIndexLaserSerialNumber = new CanIndex(0x2012, 1, true, "Laser Serial Number");
        readonly static CanIndex CanIndexLaserHours = new CanIndex(0x2012, 2, true, "Laser Operating Hours");
        readonly static CanIndex CanIndexManufacturerStatus = new CanIndex(PredefinedObjectIndex.ManufacturerStatusRegister, 0, true, "Manufacturer Status Register");
        #endregion Index Constants
        #region Display Name Constants
        private const string DisplayNameManufacturerStatus = "Manufacturer Status Register";
        private const string DisplayNameControlRegister = "Control Register";
        private const string DisplayNameStatusRegister = "Status Register";
        private const string DisplayNameLaserSerialNumber = "Laser Serial Number";
        private const string DisplayNameLaserHours = "Laser Operating Hours";
        #endregion Display Name Constants

        /// <summary>
        /// m_Status holds the last status received by PDO and starts as a status built from 0 until
        /// the first differing PDO arrives; m_Control starts at 0 and records only what
        /// SetControlWord has written, not anything read back from the device.
        /// </summary>
        private StabilizedLaserStatus m_Status;
        private StabilizedLaserControl m_Control;

        /// <summary>
        /// Backing delegates for LockedChanged and StateChanged, which the custom accessors below
        /// update without a lock.
        /// </summary>
        private EventHandler lockedChanged;
        private EventHandler<StabilizedLaserStatusEventArgs> stateChanged;
        #endregion Data Members

        #region Constructor
        [CLSCompliant(false)]
        public StabilizedLaser(IDS301Device dev)
            : base(dev)
        {
            m_Status = new StabilizedLaserStatus(0);
            m_Control = new StabilizedLaserControl(0);
        }

        #endregion Constructor

        #region Initialization
        /// <summary>
        /// InitializeTransmitPdoProcessing runs before MakeDeviceStateCurrent, so the status-word
        /// processor is already in InnerTransmitPdoDataProcessors when the transmit PDOs are
        /// requested and awaited; if MakeDeviceStateCurrent throws, the Configured state is never
        /// set.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            InitializeTransmitPdoProcessing();
            this.MakeDeviceStateCurrent();
            this.SetHardwareDeviceState(HardwareDeviceState.Configured);
        }

        /// <summary>
        /// Refreshes the cached state: it clears the processor signals, requests every transmit PDO
        /// and then waits, with a limit of 2000, for their data. The status word reaches m_Status
        /// through OnReceiveState. If the status word is not mapped in a transmit PDO, or the wait
        /// returns false, an ApplicationException is thrown.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (Log.IsDebugEnabled)
                Log.Debug(string.Format("ID: {0} StabilisedLaser MakeDeviceStateCurrent", NodeId.ToString("X")));
            this.ClearAllDataProcessorSignals();
            this.RequestAllTransmitPDOs();
            if (Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexStatusWord.Index, CanIndexStatusWord.SubIndex) == false)
            {
                string mess = "Stabilised laser manufacturer status is not PDO mapped.";
                Log.ErrorFormat(mess);
                throw new ApplicationException(mess);
            }
            Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexControlWord.Index, CanIndexControlWord.SubIndex);
            bool passed = this.WaitAllPdoDataProcessed(2000); 
            if (!passed)
                throw new ApplicationException(string.Format("Unable to update status of Stabilised Laser ({0}).", NodeId.ToString("X")));
        }

        protected override void VerifyDeviceConfiguration()
        {
        }
        /// <summary>
        /// Subscribes each enabled transmit PDO so that its data reaches the processors built in
        /// InitializeTransmitPdoProcessing.
        /// </summary>
        protected override void RegisterPdoEvents()
        {
            RegisterTrasmitPdos();
        }
        protected override void RegisterCanEmcyEvents()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the cached PDO status without touching the bus; GetCurrentStatus is the method
        /// that reads the device dictionary.
        /// </summary>
        public StabilizedLaserStatus LaserStatus
        {
            get { return m_Status; }
        }
        public bool IsLaserLocked
        {
            get { return m_Status.IsLocked; }
        }
        #endregion Properties

        #region Events
        /// <summary>
        /// Acts only when the new status differs from m_Status. The cache is replaced before any
        /// event fires, so handlers see the new value. A change in lock state raises LockedChanged
        /// before StateChanged; for example, going from unlocked to locked raises LockedChanged and
        /// then StateChanged.
        /// </summary>
        protected virtual void OnStatusWordChanged(StabilizedLaserStatusEventArgs e)
        {
            if (m_Status != e.StatusWord)
            {
                if (Log.IsTraceEnabled)
                {
                    string mess = string.Format(
                        "ID:{0} StateChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , m_Status.StatusWord.ToString("X"), e.StatusWord.StatusWord.ToString("X"));
                    Log.Trace(mess);
                }
                StabilizedLaserStatus currentStatus = m_Status;
                m_Status = e.StatusWord;
                if (m_Status.IsLocked != currentStatus.IsLocked)
                    this.OnLockChanged(EventArgs.Empty);
                if (this.stateChanged != null)
                    this.stateChanged(this, e);
            }
        }

        /// <summary>
        /// Runs after m_Status already holds the new value, so the previous lock state is logged as
        /// its negation; subscribers always receive EventArgs.Empty.
        /// </summary>
        protected virtual void OnLockChanged(EventArgs e)
        {
            if (Log.IsTraceEnabled)
            {
                string mess = string.Format(
                    "LaserLockChanged - current: {1}, new: {2}"
                    , NodeId.ToString("X")
                    , !m_Status.IsLocked, m_Status.IsLocked);
                Log.Trace(mess);
            }
            if (this.lockedChanged != null)
                this.lockedChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Ignores PDOs from which no data is extracted; otherwise only the first byte becomes the
        /// status value.
        /// </summary>
        private void OnReceiveState(object sender, DataProcessorEventArgs e)
        {
            byte[] transmitData = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (transmitData != null)
            {
                byte curr = transmitData[0];
                OnStatusWordChanged(new StabilizedLaserStatusEventArgs(new StabilizedLaserStatus(curr)));
            }
        }
        #endregion Events

        #region DataQueryMethods
        /// <summary>
        /// Reads the 16-bit status from the device dictionary and leaves m_Status and the events
        /// untouched.
        /// </summary>
        protected StabilizedLaserStatus GetCurrentStatus()
        {
            ushort statusDevDict = GetDeviceDictionaryUInt16(CanIndexStatusWord);
            return new StabilizedLaserStatus(statusDevDict);
        }
        #endregion DataQueryMethods

        #region Methods
        /// <summary>
        /// Convert.ToByte throws OverflowException for control words above 255, and in that case
        /// nothing is written. m_Control is replaced only after SetDeviceDictionaryValue returns,
        /// so a failing write leaves the cached control word unchanged.
        /// </summary>
        protected void SetControlWord(StabilizedLaserControl controlWord)
        {
            if (Log.IsTraceEnabled)
            {
                string mess = string.Format(
                    "ID: {0} SetControlWord current: {1} new: {2}"
                    , base.NodeId.ToString("X")
                    , m_Control.ControlWord.ToString("X"), controlWord.ControlWord.ToString("X"));
                Log.Trace(mess);
            }
            byte newcontrolWord = Convert.ToByte(controlWord.ControlWord);
            SetDeviceDictionaryValue(CanIndexControlWord, newcontrolWord);
            m_Control = controlWord;
        }
            
        public void SetLaserEnabled(bool enabled)
        {
        }
        #endregion Specific methods

        #region PDO Processing
        /// <summary>
        /// Registers every enabled transmit PDO map by its COB-ID, whether or not it carries the
        /// status word.
        /// </summary>
        private void RegisterTrasmitPdos()
        {
            foreach (PdoMap pdoMap in this.Dictionary.TransmitPdoMaps)
            {
                if (pdoMap.IsEnabled)
                    this.RegisterPdoWithDataProcessorFramework(new Pdo(pdoMap.CobId, 0x00 ) );
            }
        }

        /// <summary>
        /// Rebuilds the processor list from scratch: in each enabled transmit map, the variable
        /// mapped to the status word gets a processor that calls OnReceiveState. processor is reset
        /// per map and not per variable, so the Contains check stops the same processor being added
        /// again for later variables in that map; a status word mapped in two enabled maps yields
        /// two processors.
        /// </summary>
        private void InitializeTransmitPdoProcessing()
        {
            InnerTransmitPdoDataProcessors.Clear();

            PdoDataProcessor processor;
            PdoVarObjectCollection pdoVars;
            foreach (PdoMap pdoMap in this.Dictionary.TransmitPdoMaps)
            {
                processor = null;
                if (pdoMap.IsEnabled)
                {
                    pdoVars = pdoMap.PdoVarObjects;
                    foreach (PdoVarObject var in pdoVars)
                    {
                        if (CanIndexStatusWord.Index == var.MappedObject.Index &&
                                 CanIndexStatusWord.SubIndex == var.MappedObject.SubIndex) // Status Word
                        {
                            processor = new PdoDataProcessor(var, new EventHandler<DataProcessorEventArgs>(OnReceiveState));
                        }
                        if (processor != null && InnerTransmitPdoDataProcessors.Contains(processor) == false)
                            InnerTransmitPdoDataProcessors.Add(processor);
                    }
                }
            }
        }

        #endregion

        #region Externally Visible Events
        /// <summary>
        /// Each accessor reads the delegate, builds the combined or reduced list, and stores it
        /// only if the field still holds the value it read, retrying otherwise; concurrent
        /// subscribe and unsubscribe calls therefore cannot overwrite each other. Removing a
        /// handler that was never added leaves the list as it is.
        /// </summary>
        public event EventHandler LockedChanged
        {
            add
            {
                EventHandler original = lockedChanged;
                EventHandler recent;
                do
                {
                    recent = original;
                    EventHandler updated = (EventHandler)Delegate.Combine(recent, value);
                    original = System.Threading.Interlocked.CompareExchange(ref lockedChanged, updated, recent);
                }
                while (original != recent);
            }
            remove
            {
                EventHandler original = lockedChanged;
                EventHandler recent;
                do
                {
                    recent = original;
                    EventHandler updated = (EventHandler)Delegate.Remove(recent, value);
                    original = System.Threading.Interlocked.CompareExchange(ref lockedChanged, updated, recent);
                }
                while (original != recent);
            }
        }
        /// <summary>
        /// Uses the same compare-and-swap retry loop as LockedChanged, here on the stateChanged
        /// field.
        /// </summary>
        public event EventHandler<StabilizedLaserStatusEventArgs> StateChanged
        {
            add
            {
                EventHandler<StabilizedLaserStatusEventArgs> original = stateChanged;
                EventHandler<StabilizedLaserStatusEventArgs> recent;
                do
                {
                    recent = original;
                    EventHandler<StabilizedLaserStatusEventArgs> updated = (EventHandler<StabilizedLaserStatusEventArgs>)Delegate.Combine(recent, value);
                    original = System.Threading.Interlocked.CompareExchange(ref stateChanged, updated, recent);
                }
                while (original != recent);
            }
            remove
            {
                EventHandler<StabilizedLaserStatusEventArgs> original = stateChanged;
                EventHandler<StabilizedLaserStatusEventArgs> recent;
                do
                {
                    recent = original;
                    EventHandler<StabilizedLaserStatusEventArgs> updated = (EventHandler<StabilizedLaserStatusEventArgs>)Delegate.Remove(recent, value);
                    original = System.Threading.Interlocked.CompareExchange(ref stateChanged, updated, recent);
                }
                while (original != recent);
            }
        }
        #endregion Externally Visible Events

        #region Dispose
        protected override void Dispose(bool disposeManagedResources)
        {
            try
            {
                base.Dispose(disposeManagedResources);
            }
            finally
            {

            }
        }
        #endregion Dispose
    }
}
