/*
 * Wraps an IDS301Device handed in at construction and adds a typed object-dictionary layer on top
 * of it. Every Get and Set overload resolves a name, a CanIndex or an index/subindex pair to a
 * CommunicationVarObject, checks the entry's data type and access type, and then moves raw bytes.
 * Reads always go by SDO; writes go by a single PDO frame when the entry is the only object of a
 * receive PDO, and by SDO otherwise. Initialization runs configuration checks and then the derived
 * class's PDO and EMCY registrations, and each registration made through this class is stored as a
 * key/handler pair so Dispose can undo it. Received transmit PDOs are routed to a list of
 * PdoDataProcessor objects that derived classes fill, and a request/wait pair polls RTR-enabled
 * transmit PDOs and waits, with a timeout, until their processors report data.
 */
namespace Ellalin.Metrology.Can.DS301
{
    using System;
    using System.Text;
    using System.Collections;
    using Ellalin.Metrology.Instrument.Interfaces;
    using Ellalin.Metrology.Instrument.Interfaces.Component;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Can.ErrorTracking;

    /// <summary>
    /// Represents a CAN node on the CAN bus.
    /// </summary>
    [CLSCompliant(false)]
#pragma warning disable 1591
    public abstract class CanNode : HardwareDevice, IDS301Device, IDisposable
    {
        /// <summary>
        /// Set by Dispose(bool) and never cleared again; the check on it inside the lock makes
        /// repeated Dispose calls do nothing.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Every SDO, PDO and event call is forwarded to this device. It is readonly and only the
        /// constructor that takes a device assigns it, so a node built with the parameterless
        /// constructor keeps it null for its whole life.
        /// </summary>
        private readonly IDS301Device ds301Device;

        /// <summary>
        /// One logger shared by all nodes. Each debug, info and trace call below is guarded by the
        /// matching IsXxxEnabled check, so message strings are only built when that level is on.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CanNode));
        /// <summary>
        /// A value of -1 means no module number is set. MultipleDeviceProfileDeviceType rejects -1,
        /// and MultipleDeviceProfileIndexOffset returns 0 for any value below 1. Derived classes
        /// change it only through InnerMultipleDeviceProfileModuleNumber, because the public setter
        /// always throws.
        /// </summary>
        private int multipleDeviceModuleNumber;
        /// <summary>
        /// Holds DictionaryEntry items whose Key is the CobId of a registered PDO and whose Value
        /// is the handler registered for it. RegisterPdoEvent and
        /// RegisterPdoWithDataProcessorFramework add to it, and UnregisterPdoEvents reads it during
        /// Dispose. Entries are only ever added, never removed.
        /// </summary>
        private ArrayList pdoEventHandlers;
        /// <summary>
        /// Holds DictionaryEntry items keyed by the node id as a boxed byte, with the EMCY handler
        /// as value. UnregisterCanEmcyEvents unboxes the key with a (byte) cast, so the key must be
        /// stored as exactly a byte; a key boxed as an int would throw InvalidCastException during
        /// Dispose.
        /// </summary>
        private ArrayList canEmcyEventHandlers;

        /// <summary>
        /// List of CanNode Process Data Object (PDO) handlers.
        /// </summary>
        private ArrayList txObjectHandlerList;
        /// <summary>
        /// Null until SetErrorHandler is called with a handler. ErrorTracker, ErrorHandler and the
        /// EMCY callback registered in SetErrorHandler all read this field rather than keeping
        /// their own copy.
        /// </summary>
        private ICanNodeErrorHandler errorHandler;

        /// <summary>
        /// Initializes a new instance of the CanNode class.
        /// </summary>
        protected CanNode()
        {
            // Starts at -1, so the node counts as a single-profile device until a derived class
            // assigns a module number through InnerMultipleDeviceProfileModuleNumber.
            this.multipleDeviceModuleNumber = -1;
            // Derived classes add PdoDataProcessor objects to this list through
            // InnerTransmitPdoDataProcessors. OnReceiveTransmitPdo, ClearAllDataProcessorSignals
            // and WaitAllPdoDataProcessed iterate it with foreach casts to PdoDataProcessor, so
            // any other element type throws InvalidCastException there. An empty list makes the
            // wait return true at once. The list is synchronized, since the PDO receive thread
            // copies it while a derived class clears and refills it during configuration.
            this.txObjectHandlerList = ArrayList.Synchronized(new ArrayList());

            // Both bookkeeping lists are created before any registration can run, because the
            // registration methods append to them and Dispose walks them.
            this.pdoEventHandlers = new ArrayList();
            this.canEmcyEventHandlers = new ArrayList();
        }

        /// <summary>
        /// Initializes a new instance of the CanNode class.
        /// </summary>
        /// <param name="dev">The DS301 device to be operated on.</param>
        [CLSCompliant(false)]
        protected CanNode(IDS301Device dev) : this()
        {
            // A null device is rejected here, so for nodes built through this constructor every
            // later ds301Device dereference has a target.
            if (dev == null)
            {
                throw new ArgumentNullException("dev", "[CanNode.new] DS301Device is Null.");
            }

            // this() has already run by this point, so the lists exist and the module number is -1
            // before the device is stored.
            this.ds301Device = dev;
        }
#pragma warning restore 1591

        /// <summary>
        /// Brings the device state up to date.
        /// </summary>
        public abstract void MakeDeviceStateCurrent();

        /// <summary>
        /// Verifies the configuration of the device.
        /// </summary>
        protected abstract void VerifyDeviceConfiguration();

        /// <summary>
        /// Registers the Process Data Object (PDO) events of the device.
        /// </summary>
        protected abstract void RegisterPdoEvents();

        /// <summary>
        /// Registers the Error Emergency (EMCY) events of the device.
        /// </summary>
        protected abstract void RegisterCanEmcyEvents();

        /// <summary>
        /// Initialize the device and check respective properties.  
        /// This function should be called after the constructor and before the device is used. 
        /// </summary>
        protected override void InitializeImplementation()
        {
            // The base class's initialization runs first, and the node's own steps follow only if
            // it returns normally. A failure in the base step therefore leaves no PDO or EMCY
            // handler registered.
            base.InitializeImplementation();
            // Verification comes before both registration steps. If a derived
            // VerifyDeviceConfiguration throws, for example the
            // IncompatibleObjectDictionaryException raised by VerifyCommunicationVarObject for a
            // missing required entry, initialization stops before any handler is attached to the
            // device, so nothing needs undoing.
            this.VerifyDeviceConfiguration();
            // PDO handlers are registered before EMCY handlers. Only registrations made through
            // this class's RegisterPdoEvent, RegisterPdoWithDataProcessorFramework or
            // RegisterCanEmcyEvent are recorded for Dispose.
            this.RegisterPdoEvents();
            this.RegisterCanEmcyEvents();
        }

        /// <summary>
        /// Gets the DS301Device being wrapped by this CanNode.
        /// </summary>
        [CLSCompliant(false)]
        public IDS301Device DS301Device
        {
            get
            {
                // Returns the wrapped device itself. Handlers registered on it directly bypass
                // this node's bookkeeping lists, so Dispose does not unregister them.
                return this.ds301Device;
            }
        }

        /// <summary>
        /// Gets a Boolean value that indicates whether the object is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                // Becomes true on the first Dispose(bool) call whatever its argument, so it is
                // also true when managed cleanup was skipped.
                return this.isDisposed;
            }
        }

        /// <summary>
        /// Gets value of the device's supported device profile module-number.
        /// </summary>
        public virtual int MultipleDeviceProfileModuleNumber
        {
            get
            {
                // Returns the backing field unchanged, which is -1 when no module number has been
                // set.
                return this.multipleDeviceModuleNumber;
            }

            set
            {
                // The public setter always throws NotSupportedException, with the node id in hex
                // in the message; node 26 shows as (1A). Module numbers are assigned through the
                // protected InnerMultipleDeviceProfileModuleNumber instead. The property is
                // virtual, so a derived class can override the setter.
                string message = string.Format(
                    "[CanNode.set_DeviceProfileNumber] node ({0}), value ({1}).", this.DS301Device.NodeId.ToString("X"), value);
                throw new NotSupportedException(message);
            }
        }

        /// <summary>
        /// Gets the device the device profile type of the enclosed device.
        /// </summary>
        public DeviceType MultipleDeviceProfileDeviceType
        {
            get
            {
                // Rejects both the unset module number -1 and any device whose communication
                // profile's DeviceType is not a multiple device module. Because of short-circuit
                // evaluation, the device profile is only read when the module number is not -1.
                // Module 0 passes this guard.
                if ((this.multipleDeviceModuleNumber == -1) ||
                    (this.DS301Device.CommunicationProfile.DeviceType.IsMultipleDeviceModule == false))
                {
                    string message = string.Format(
                        "[CanNode.get_MultipleDeviceProfileDeviceType] node ({0}) does support multiple device profiles.", 
                        this.DS301Device.NodeId.ToString("X"));
                    throw new NotSupportedException(message);
                }

                const uint DeviceTypeIndex = 0x67FF;

                // The uint constant plus the int product is computed as a long, and
                // Convert.ToUInt16(long) throws OverflowException outside 0 to 0xFFFF. Module 1
                // gives 0x67FF + 0x800 = 0x6FFF, and module 2 gives 0x77FF. Module 19 reaches
                // exactly 0xFFFF, and module 20 overflows.
                ushort index = Convert.ToUInt16(DeviceTypeIndex + (0x800 * this.multipleDeviceModuleNumber));

                // A raw four-byte SDO read at subindex 0 of the computed index. No dictionary
                // lookup, data-type check or access check is done here, unlike in the
                // GetDeviceDictionary methods.
                Sdo sdo = this.DS301Device.SdoRead(index, 0x0, 4);

                // The first four reply bytes are combined by BitConverter in platform byte order,
                // which is little-endian on x86. For example, reply bytes 91 01 02 00 give
                // 0x00020191.
                return new DeviceType(BitConverter.ToUInt32(sdo.Data, 0));
            }
        }

        /// <summary>
        /// Gets a value indicating the number of 32-bit variables by which to provide the offset of all parameter and function index numbers 
        /// for a device that contains more than one device profile software instance (multiple device module).
        /// </summary>
        public virtual int MultipleDeviceProfileIndexOffset
        {
            get
            {
                // Only offset the index by 0x800 per module in the case of a multiple device module.
                if (this.multipleDeviceModuleNumber > 0)
                {
                    // Module 3 gives 3 * 0x800 = 0x1800. Unlike MultipleDeviceProfileDeviceType,
                    // this property never consults the device type, and module 0 yields offset 0
                    // just as -1 does.
                    return this.multipleDeviceModuleNumber * 0x800;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the active error tracker, or null if no error handler is set.
        /// </summary>
        public ICanErrorTracker ErrorTracker
        {
            get
            {
                // Returns null when no handler has been set or SetErrorHandler was last called
                // with null, so callers must check the result before using it.
                if (this.errorHandler != null)
                {
                    return this.errorHandler.ActiveErrors;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets active error handler.
        /// </summary>
        public ICanErrorHandler ErrorHandler
        {
            get
            {
                // Returns the same object as the ICanNodeErrorHandler field set by
                // SetErrorHandler, or null, typed as ICanErrorHandler.
                return this.errorHandler;
            }
        }

        /// <summary>
        /// Gets or sets device profile number backing field.
        /// </summary>
        protected int InnerMultipleDeviceProfileModuleNumber
        {
            get
            {
                // Protected access to the module number for derived classes.
                return this.multipleDeviceModuleNumber;
            }

            set
            {
                // No range check is done, so any int is stored. MultipleDeviceProfileDeviceType
                // later throws OverflowException for numbers that push the computed index outside
                // 16 bits, such as 20.
                this.multipleDeviceModuleNumber = value;
            }
        }

        /// <summary>
        /// Gets list of transmit PDO handlers.
        /// </summary>
        protected ArrayList InnerTransmitPdoDataProcessors
        {
            get
            {
                // Returns the live list, not a copy. A processor a derived class adds here is seen
                // at once by OnReceiveTransmitPdo, ClearAllDataProcessorSignals and
                // WaitAllPdoDataProcessed.
                return this.txObjectHandlerList;
            }
        }

        /// <summary>
        /// Convenience method to set the error handler.
        /// </summary>
        /// <param name="errHandler">The handler to update.</param>
        public void SetErrorHandler(ICanNodeErrorHandler errHandler)
        {
            // The field is replaced before any registration, so ErrorTracker and ErrorHandler
            // report the new handler immediately. Passing null clears the field but unregisters
            // nothing.
            this.errorHandler = errHandler;
            if (errHandler != null)
            {
                // When an EMCY message arrives, the callback reaches the handler through this
                // node's errorHandler field and passes it only the Emergency part of the event
                // arguments.
                EventHandler<CanEmcyReceivedEventArgs> emcyCallback = (object sender, CanEmcyReceivedEventArgs e) =>
                    errorHandler.HandleEmergencyMessage(e.Emergency);
                // Goes through this class's RegisterCanEmcyEvent, so the (NodeId, callback) pair
                // is added to canEmcyEventHandlers and Dispose unregisters it. Each non-null call
                // adds one more registration for the node, and earlier callbacks stay attached.
                this.RegisterCanEmcyEvent(this.NodeId, emcyCallback);
            }
        }

        /// <summary>
        /// Check node PDO configuration.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        protected void VerifyCommunicationVarObject(string parameterName)
        {
            // Looks the entry up by name and treats a null result as a missing entry, raising
            // IncompatibleObjectDictionaryException with the node id in hex. Unlike the CanIndex
            // overload, a name is always treated as required, so there is no optional case that
            // only logs.
            CommunicationVarObject verifyObj = this.Dictionary.CommunicationVarObjects[parameterName];
            if (verifyObj == null)
            {
                string message = string.Format(
                    "The expected dictionary entry [{0}] of node ({1}) does not exist.", parameterName, this.NodeId.ToString("X"));
                throw new IncompatibleObjectDictionaryException(message);
            }
        }

        /// <summary>
        /// Verify that a specific node dictionary index exists.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        protected void VerifyCommunicationVarObject(int index)
        {
            // Checks subindex 0 and marks the entry as required, so a missing entry throws instead
            // of being logged. In the default unchecked context the cast keeps only the low 16
            // bits, so callers should pass indexes within 0 to 0xFFFF.
            CanIndex canIndex = new CanIndex((ushort)index, 0x0, true, string.Empty);
            this.VerifyCommunicationVarObject(canIndex);
        }

        /// <summary>
        /// Verify that a specific node dictionary index and subindex exist.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        protected void VerifyCommunicationVarObject(int index, int subIndex)
        {
            // Same as the single-index form but with a caller-chosen subindex. The (byte) cast
            // keeps only the low 8 bits, and the CanIndex is again built as required with an empty
            // name.
            CanIndex canIndex = new CanIndex((ushort)index, (byte)subIndex, true, string.Empty);
            this.VerifyCommunicationVarObject(canIndex);
        }

        /// <summary>
        /// Verify that a specific node dictionary index and subindex exist.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        protected void VerifyCommunicationVarObject(CanIndex index)
        {
            // There are three outcomes. If the entry exists, nothing happens. If it is missing and
            // IsRequired is set, IncompatibleObjectDictionaryException is thrown. If it is missing
            // and optional, only a debug message is written, and only when debug logging is on. In
            // both messages, index 0x1018 subindex 1 renders as [1018sub1].
            CommunicationVarObject verifyObj = this.Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(index);
            if ((verifyObj == null) && (index.IsRequired))
            {
                string message = string.Format(
                    "The expected dictionary entry [{0}sub{1}] of node ({2}) does not exist.", index.Index.ToString("X"), index.SubIndex.ToString("X"), this.NodeId.ToString("X"));
                throw new IncompatibleObjectDictionaryException(message);
            }
            else if ((verifyObj == null) && (log.IsDebugEnabled))
            {
                log.DebugFormat(
                    "The optional dictionary entry [{0}sub{1}] of node ({2}) does not exist.",                         
                    index.Index.ToString("X"),
                    index.SubIndex.ToString("X"),
                    this.NodeId.ToString("X"));
            }
        }

        /// <summary>
        /// Registers a Process Data Object(PDO) with the node's PDO data processor framework.
        /// </summary>
        /// <param name="pdo">The Process Data Object(PDO) to register.</param>
        protected void RegisterPdoWithDataProcessorFramework(Pdo pdo)
        {
            // The handler is OnReceiveTransmitPdo, which sends the PDO payload to matching entries
            // of txObjectHandlerList. Data from this PDO therefore reaches only processors already
            // in that list.
            EventHandler<PdoReceivedEventArgs> pdoCallback = new EventHandler<PdoReceivedEventArgs>(this.OnReceiveTransmitPdo);
            // This registers on the wrapped device directly rather than through
            // this.RegisterPdoEvent, so the record has to be added by hand below. Without that
            // record, Dispose would leave the handler attached.
            this.ds301Device.RegisterPdoEvent(pdo, pdoCallback);

            // Save the pdo event handler so that it can be unregistered later
            DictionaryEntry eventHandlerDictEntry = new DictionaryEntry(pdo.CobId, pdoCallback);
            // The Key is the PDO's CobId and the Value is the delegate. UnregisterPdoEvents
            // rebuilds a Pdo from that key and hands the same delegate back to the device.
            this.pdoEventHandlers.Add(eventHandlerDictEntry);
        }

        /// <summary>
        /// Requests (polls) for all transmit PDO data.
        /// </summary>
        protected void RequestAllTransmitPDOs()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + this.NodeId.ToString("X") + " RequestAllTransmitPDOs");
            }

            Pdo pdo;

            // Iterate through all configured enabled transmit PDOs (TxPDO) available on the node.
            foreach (PdoMap pdoMap in this.Dictionary.TransmitPdoMaps)
            {
                // Only maps that are both enabled and RTR-allowed are polled; the rest are skipped
                // silently. WaitAllPdoDataProcessed likewise waits only on objects in RTR-allowed
                // maps, so the request and the wait cover the same PDOs.
                if (pdoMap.IsEnabled == true)
                {
                    if (pdoMap.RtrAllowed == true)
                    {
                        // A new Pdo is built for each map from its COB-ID and its size cast to
                        // byte. The request goes through this node's RequestPdo to the wrapped
                        // device. Nothing is returned here: the requested data reaches processors
                        // only through a registered PDO event handler.
                        pdo = new Pdo(pdoMap.CobId, (byte)pdoMap.SizeInBytes);
                        this.RequestPdo(pdo);
                    }
                }
            }
        }

        /// <summary>
        /// Clears out any asserted data signals.
        /// </summary>
        protected void ClearAllDataProcessorSignals()
        {
            // Resets every processor in the list with no filtering, including processors that the
            // wait loop passes over because their map is not RTR-allowed.
            foreach (PdoDataProcessor pdo in this.txObjectHandlerList)
            {
                pdo.ClearDataSignal();
            }
        }

        /// <summary>
        /// Wait indefinitely for all transmit Process dData Objects (PDO) to receive data.
        /// </summary>
        /// <returns>True if successful or false if the operation times out.</returns>
        protected bool WaitAllPdoDataProcessed()
        {
            // Passes -1, the Timeout.Infinite value accepted below. Each processor wait is then
            // unbounded and the elapsed-time check is skipped, so this returns false only when a
            // WaitForData call itself returns false.
            return this.WaitAllPdoDataProcessed(-1);
        }

        /// <summary>
        /// Wait indefinitely for all transmit Process dData Objects (PDO) to receive data.
        /// </summary>
        /// <param name="timeout">
        /// A 32-bit signed integer that represents the maximum number of milliseconds to wait, 
        /// or Timeout.Infinite (-1) to wait indefinitely.
        /// </param>
        /// <returns>True if successful or false if the operation times out.</returns>
        protected bool WaitAllPdoDataProcessed(int timeout)
        {
            // Any negative value other than -1 throws; 0 and positive values are limits in
            // milliseconds. For example, -5 raises ArgumentOutOfRangeException, while -1 selects
            // an unbounded wait.
            if (timeout < 0 && timeout != -1)
            {
                throw new ArgumentOutOfRangeException(
                    "timeout", 
                    timeout, 
                    "The value of the timeout parameter is negative, and is not equal to Timeout.Infinite.");
            }

            // Time that this method was called.
            DateTime programStart = DateTime.Now;

            // Processors are handled in list order. Each eligible processor's WaitForData gets the
            // full timeout, not the time remaining, and the overall elapsed time is compared only
            // after that wait returns. With timeout 100 and two processors, the first may succeed
            // after 80 ms; the second may then take another 50 ms and succeed, yet at 130 ms
            // elapsed the method still returns false.
            foreach (PdoDataProcessor txPDO in this.txObjectHandlerList)
            {
                // The transmit map is found by the name of the processor's mapped object. The same
                // map serves both the RTR test and the COB-ID shown in the log messages.
                PdoMap map = this.Dictionary.TransmitPdoMaps[txPDO.Object.MappedObject.Name];
                // Only processors whose object is mapped into a transmit PDO whose map allows RTR
                // are waited on. The others are passed over, but the elapsed-time check below
                // still runs for them.
                if (this.Dictionary.IsPdoMapped(PdoType.Transmission, txPDO.Object.MappedObject.Name) && map.RtrAllowed)
                {
                    // A false return ends the method at once. Later processors are neither waited
                    // on nor touched.
                    if (txPDO.WaitForData(timeout) == false)
                    {
                        if (log.IsInfoEnabled)
                        {
                            // {0:X2} pads the node id to two hex digits, so node 5 shows as 05.
                            log.InfoFormat(
                                "WaitAllPdoDataProcessed - Failed to receive data within timeout" +
                                "Node=0x{0:X2}; CobId=0x{1:X8}; Mapped Object={2}", this.NodeId, 
                                map.CobId,
                                txPDO.Object.MappedObject.Name);
                        }

                        return false; // Failed, timeout or sever CanMessageFramework error.
                    }
                }

                // With a finite timeout, check whether the overall time has expired.
                if (timeout != -1)
                {
                    // Get the current time.
                    TimeSpan currentTime = (DateTime.Now - programStart);

                    // Determines if the timeout has expired.
                    if (currentTime.TotalMilliseconds > timeout)
                    {
                        // The deadline test is a strict greater-than against DateTime.Now, so an
                        // elapsed time exactly equal to the timeout still counts as success.
                        if (log.IsInfoEnabled)
                        {
                            log.InfoFormat(
                                "WaitAllPdoDataProcessed - Failed to receive data within timeout" +
                                "Node=0x{0:X2}; CobId=0x{1:X8}; Mapped Object={2}",
                                this.NodeId, 
                                map.CobId,
                                txPDO.Object.MappedObject.Name);
                        }

                        return false; // Failed timeout or sever CanMessageFramework error.
                    }
                }
            }              

            // Reached only when every eligible processor reported data and the elapsed time never
            // went past the limit. An empty processor list, or one with no objects in RTR-allowed
            // maps, returns true immediately.
            return true;  // Successes, received PDO data within the timeout.
        }

        /// <summary>
        /// Validates the master side of a communication variable object object.
        /// </summary>
        /// <param name="communicationVarObj">The communication object.</param>
        /// <param name="dataType">The data type expected.</param>
        /// <param name="parameterName">The parameter in the object dictionary to verify.</param>
        /// <param name="methodName">The method invoking the validation.</param>
        /// <exception cref="System.ArgumentNullException">
        ///     If the communication object is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        ///     If the from data type configured in the dictionary not expected data type.
        /// </exception>
        protected static void ValidateReadCommunicationVarObject(
            CommunicationVarObject communicationVarObj,
            DictionaryEntryDataType dataType, 
            string parameterName, 
            string methodName)
        {
            // A null object is reported as an ArgumentException saying the parameter name was not
            // found, which suits readers that looked the entry up by name. The three-argument
            // overload reports the same case as ArgumentNullException instead.
            if (communicationVarObj == null)
            {
                throw NewParameterNameArgumentException(methodName, parameterName);
            }

            CommunicationVarObject comVarObj = communicationVarObj;
            // The entry's DataType is cast to DictionaryEntryDataType and must equal the requested
            // type exactly. There is no widening, so reading an Unsigned8 entry through the UInt16
            // reader throws ArgumentException.
            DictionaryEntryDataType cDataType = (DictionaryEntryDataType)comVarObj.DataType;
            if (cDataType != dataType)
            {
                throw NewGetValueDataTypeArgumentException(comVarObj, dataType, methodName);
            }

            // Access is only checked when the entry has a DictionaryObject; with none, any access
            // type passes. Only WriteOnly is refused for reads, and all other access types are
            // readable.
            VarObject dictionaryObject = comVarObj.DictionaryObject;
            if (dictionaryObject != null)
            {
                if (dictionaryObject.AccessType == DictionaryEntryAccessType.WriteOnly)
                {       
                    // Access failures raise ApplicationException rather than ArgumentException, so
                    // a caller that catches ArgumentException for type mismatches does not catch
                    // these.
                    throw NewGetValueAccessTypeArgumentException(comVarObj, methodName);
                }
            }
        }

        /// <summary>
        /// Validates the master side of a communication variable object object.
        /// </summary>
        /// <param name="communicationVarObject">The communication object.</param>
        /// <param name="dataType">The data type expected.</param>
        /// <param name="methodName">The method invoking the validation.</param>
        /// <exception cref="System.ArgumentNullException">
        ///     If the communication object is null.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        ///     If the from data type configured in the dictionary not expected data type.
        /// </exception>
        protected static void ValidateReadCommunicationVarObject(
            CommunicationVarObject communicationVarObject, 
            DictionaryEntryDataType dataType, 
            string methodName)
        {
            // All typed readers that take a CommunicationVarObject go through here. A name or
            // index lookup that returned null therefore surfaces as ArgumentNullException naming
            // communicationVarObject, with the calling method's name in the message.
            if (communicationVarObject == null)
            {
                throw new ArgumentNullException(
                    "communicationVarObject",
                    "Communication object is a null reference when attempting dictionary read (" + 
                    methodName + 
                    ").");
            }

            CommunicationVarObject comVarObj = communicationVarObject;
            DictionaryEntryDataType cDataType = (DictionaryEntryDataType)comVarObj.DataType;
            // Uses the same exact-type rule as the name overload. The Int16 reader against an
            // Integer32 entry at 0x2000 subindex 0 throws with "Attempt to read a [Integer16] from
            // entry [2000sub0] with type [Integer32]".
            if (cDataType != dataType)
            {
                throw NewGetValueDataTypeArgumentException(comVarObj, dataType, methodName);
            }

            VarObject dictionaryObject = comVarObj.DictionaryObject;
            // The access rule is identical to the other overload; the two overloads differ only in
            // how a null object is reported.
            if (dictionaryObject != null)
            {
                if (dictionaryObject.AccessType == DictionaryEntryAccessType.WriteOnly)
                {    
                    throw NewGetValueAccessTypeArgumentException(comVarObj, methodName);
                }
            }
        }

        /// <summary>
        /// Reads an sbyte value from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]        
        protected sbyte GetDeviceDictionarySByte(string parameterName)
        {
            // A null name is rejected before the lookup, so the dictionary indexer never receives
            // null. The ArgumentNullException names this method.
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionarySByte");
            }

            // The lookup result is passed on without a check. If it is null, the object overload's
            // validation throws ArgumentNullException, not the ArgumentException used for unknown
            // names.
            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            return this.GetDeviceDictionarySByte(communicationVarObj);
        }

        /// <summary>
        /// Reads an sbyte value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected sbyte GetDeviceDictionarySByte(CanIndex index)
        {
            // Unpacks the CanIndex into its index and subindex and goes through the numeric
            // overload. The CanIndex's IsRequired flag plays no part in reads.
            return this.GetDeviceDictionarySByte(index.Index, index.SubIndex);
        }

        /// <summary>
        /// Reads an sbyte value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected sbyte GetDeviceDictionarySByte(ushort index, byte subIndex)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            // The ushort and byte are widened to int for the collection lookup, so no value is
            // lost. If nothing is found, the null result is caught by validation in the next
            // overload.
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index, subIndex);

            return this.GetDeviceDictionarySByte(communicationVarObj);
        }

        /// <summary>
        /// Reads an sbyte value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected sbyte GetDeviceDictionarySByte(CommunicationVarObject communicationObject)
        {
            // Validation runs before any bus traffic, so a type or access mismatch never sends an
            // SDO request. Only Integer8 entries pass.
            ValidateReadCommunicationVarObject(communicationObject, DictionaryEntryDataType.Integer8, "GetDeviceDictionarySByte");

            // The request size is the entry's dictionary Size rather than a fixed 1, and the value
            // is taken from the first reply byte as its two's-complement bits.
            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, communicationObject.Size);

            return unchecked((sbyte)sdo.Data[0]);
        }

        /// <summary>
        /// Reads data from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]          
        protected short GetDeviceDictionaryInt16(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryInt16");
            }

            // As with every name-based typed reader, a missing entry is not checked here and is
            // caught as null by the validator.
            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            return this.GetDeviceDictionaryInt16(communicationVarObj);
        }

        /// <summary>
        /// Reads a short value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <returns>The value associated with the index.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected short GetDeviceDictionaryInt16(CanIndex index)
        {
            return this.GetDeviceDictionaryInt16(index.Index, index.SubIndex);
        }

        /// <summary>
        /// Reads a short value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected short GetDeviceDictionaryInt16(ushort index, byte subIndex)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index, subIndex);

            return this.GetDeviceDictionaryInt16(communicationVarObj);
        }

        /// <summary>
        /// Reads a short value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected short GetDeviceDictionaryInt16(CommunicationVarObject communicationObject)
        {
            // Only Integer16 entries pass; the first two reply bytes are then combined in platform
            // byte order.
            ValidateReadCommunicationVarObject(communicationObject, DictionaryEntryDataType.Integer16, "GetDeviceDictionaryInt16");

            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, communicationObject.Size);

            // On little-endian hosts, bytes FE FF decode to -2 and 34 12 decode to 0x1234.
            // BitConverter throws ArgumentException if the reply holds fewer than two bytes.
            return BitConverter.ToInt16(sdo.Data, 0);
        }

        /// <summary>
        /// Reads data from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]           
        protected int GetDeviceDictionaryInt32(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryInt32");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            return this.GetDeviceDictionaryInt32(communicationVarObj);
        }

        /// <summary>
        /// Reads an int value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <returns>The value associated with the index.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected int GetDeviceDictionaryInt32(CanIndex index)
        {
            return this.GetDeviceDictionaryInt32(index.Index, index.SubIndex);
        }

        /// <summary>
        /// Reads an int value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected int GetDeviceDictionaryInt32(ushort index, byte subIndex)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index, subIndex);

            return this.GetDeviceDictionaryInt32(communicationVarObj);
        }

        /// <summary>
        /// Reads an int value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected int GetDeviceDictionaryInt32(CommunicationVarObject communicationObject)
        {
            // Only Integer32 entries pass, so an Unsigned32 entry must be read through
            // GetDeviceDictionaryUInt32 even when its value fits.
            ValidateReadCommunicationVarObject(communicationObject, DictionaryEntryDataType.Integer32, "GetDeviceDictionaryInt32");

            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, communicationObject.Size);

            // Four bytes in platform byte order: on little-endian hosts, FF FF FF FF decodes to -1
            // and 00 00 00 80 decodes to int.MinValue.
            return BitConverter.ToInt32(sdo.Data, 0);
        }
        
        /// <summary>
        /// Reads data from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected byte GetDeviceDictionaryByte(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryByte");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            return this.GetDeviceDictionaryByte(communicationVarObj);
        }

        /// <summary>
        /// Reads a byte value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected byte GetDeviceDictionaryByte(CanIndex index)
        {
            return this.GetDeviceDictionaryByte(index.Index, index.SubIndex);
        }

        /// <summary>
        /// Reads a byte value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected byte GetDeviceDictionaryByte(ushort index, byte subIndex)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index, subIndex);

            return this.GetDeviceDictionaryByte(communicationVarObj);
        }

        /// <summary>
        /// Reads a byte value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected byte GetDeviceDictionaryByte(CommunicationVarObject communicationObject)
        {
            ValidateReadCommunicationVarObject(communicationObject, DictionaryEntryDataType.Unsigned8, "GetDeviceDictionaryByte");

            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, communicationObject.Size);

            // The first reply byte is returned as is; a single byte needs no byte-order handling.
            return sdo.Data[0];
        }

        /// <summary>
        /// Reads data from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]       
        protected ushort GetDeviceDictionaryUInt16(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryUInt16");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            return this.GetDeviceDictionaryUInt16(communicationVarObj);
        }

        /// <summary>
        /// Reads an ushort value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected ushort GetDeviceDictionaryUInt16(CanIndex index)
        {
            return this.GetDeviceDictionaryUInt16(index.Index, index.SubIndex);
        }

        /// <summary>
        /// Reads an ushort value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected ushort GetDeviceDictionaryUInt16(ushort index, byte subIndex)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index, subIndex);

            return this.GetDeviceDictionaryUInt16(communicationVarObj);
        }

        /// <summary>
        /// Reads a ushort value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected ushort GetDeviceDictionaryUInt16(CommunicationVarObject communicationObject)
        {
            // Only Unsigned16 entries pass, so the same two bytes cannot be read through both the
            // signed and the unsigned reader.
            ValidateReadCommunicationVarObject(communicationObject, DictionaryEntryDataType.Unsigned16, "GetDeviceDictionaryUInt16");

            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, communicationObject.Size);

            // Two bytes, little-endian on x86: FE FF decodes to 65534, the same bytes that read as
            // -2 through the Int16 reader. The entry's dictionary type decides which of the two
            // readers is allowed.
            return BitConverter.ToUInt16(sdo.Data, 0);
        }

        /// <summary>
        /// Reads data from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected uint GetDeviceDictionaryUInt32(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryUInt32");
            }
            
            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            return this.GetDeviceDictionaryUInt32(communicationVarObj);
        }

        /// <summary>
        /// Reads a uint value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected uint GetDeviceDictionaryUInt32(CanIndex index)
        {
            return this.GetDeviceDictionaryUInt32(index.Index, index.SubIndex);
        }

        /// <summary>
        /// Reads a uint value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected uint GetDeviceDictionaryUInt32(ushort index, byte subIndex)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index, subIndex);

            return this.GetDeviceDictionaryUInt32(communicationVarObj);
        }

        /// <summary>
        /// Reads a uint value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected uint GetDeviceDictionaryUInt32(CommunicationVarObject communicationObject)
        {
            ValidateReadCommunicationVarObject(communicationObject, DictionaryEntryDataType.Unsigned32, "GetDeviceDictionaryUInt32");

            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, communicationObject.Size);

            // Four bytes in platform byte order: FF FF FF FF decodes to 4294967295 on
            // little-endian hosts.
            return BitConverter.ToUInt32(sdo.Data, 0);
        }

        /// <summary>
        /// Reads data from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected ulong GetDeviceDictionaryUInt48(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryUInt48");
            }
            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            return this.GetDeviceDictionaryUInt48(communicationVarObj);
        }

        /// <summary>
        /// Reads a uint value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected ulong GetDeviceDictionaryUInt48(CanIndex index)
        {
            return this.GetDeviceDictionaryUInt48(index.Index, index.SubIndex);
        }

        /// <summary>
        /// Reads a uint value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected ulong GetDeviceDictionaryUInt48(ushort index, byte subIndex)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index, subIndex);

            return this.GetDeviceDictionaryUInt48(communicationVarObj);
        }

        /// <summary>
        /// Reads a uint value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected ulong GetDeviceDictionaryUInt48(CommunicationVarObject communicationObject)
        {
            // Only Unsigned48 entries pass; the entry's Size sets how many bytes are requested.
            ValidateReadCommunicationVarObject(communicationObject, DictionaryEntryDataType.Unsigned48, "GetDeviceDictionaryUInt48");

            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, communicationObject.Size);
            // The reply is copied into an 8-byte buffer so that BitConverter.ToUInt64 can read a
            // full 64-bit value. For the copy to succeed, the reply must be at most 8 bytes long,
            // and a shorter reply leaves the missing high bytes at zero.
            byte[] bytes = new byte[8];
            sdo.Data.CopyTo(bytes, 0);
            // Bytes 6 and 7 are cleared, so only the low 48 bits survive even if the reply carries
            // more. On little-endian hosts, reply 01 02 03 04 05 06 decodes to 0x060504030201.
            bytes[6] = bytes[7] = 0;

            return BitConverter.ToUInt64(bytes, 0);            
        }

        /// <summary>
        /// Reads data from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected ulong GetDeviceDictionaryUInt64(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryUInt64");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];
            // The UInt64 reader exists only in a by-name form and uses the name-aware validator,
            // so an unknown name gives an ArgumentException naming the parameter rather than an
            // ArgumentNullException.
            ValidateReadCommunicationVarObject(communicationVarObj, DictionaryEntryDataType.Unsigned64, parameterName, "GetDeviceDictionaryUInt64");

            Sdo sdo = this.ds301Device.SdoRead(communicationVarObj.Index, communicationVarObj.SubIndex, communicationVarObj.Size);

            // Eight bytes in platform byte order; a reply shorter than 8 bytes makes BitConverter
            // throw ArgumentException.
            return BitConverter.ToUInt64(sdo.Data, 0);
        }

        /// <summary>
        /// Reads data from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected float GetDeviceDictionarySingle(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionarySingle");
            }
            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            return this.GetDeviceDictionarySingle(communicationVarObj);
        }

        /// <summary>
        /// Reads a single value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected float GetDeviceDictionarySingle(CanIndex index)
        {
            return this.GetDeviceDictionarySingle(index.Index, index.SubIndex);
        }

        /// <summary>
        /// Reads a single value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected float GetDeviceDictionarySingle(ushort index, byte subIndex)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index, subIndex);

            return this.GetDeviceDictionarySingle(communicationVarObj);
        }

        /// <summary>
        /// Reads a single value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <returns>The value associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected float GetDeviceDictionarySingle(CommunicationVarObject communicationObject)
        {
            // Only Real32 entries pass validation; integer entries of the same size are refused.
            ValidateReadCommunicationVarObject(communicationObject, DictionaryEntryDataType.Real32, "GetDeviceDictionarySingle");

            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, communicationObject.Size);

            // The four bytes are taken as an IEEE 754 single-precision pattern; on little-endian
            // hosts, 00 00 80 3F decodes to 1.0f.
            return BitConverter.ToSingle(sdo.Data, 0);
        }

        /// <summary>
        /// Reads a string value from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The combination of all data associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        protected string GetDeviceDictionaryString(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryString");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            // Only VisibleString entries pass. As in the UInt64 reader, the name-aware validator
            // is used, so an unknown name gives an ArgumentException.
            ValidateReadCommunicationVarObject(communicationVarObj, DictionaryEntryDataType.VisibleString, parameterName, "GetDeviceDictionaryString");

            // The request asks for the dictionary Size, while the decoding below uses
            // sdo.Result.Size, the number of bytes actually returned.
            Sdo sdo = this.ds301Device.SdoRead(communicationVarObj.Index, communicationVarObj.SubIndex, communicationVarObj.Size);

            // Convert the array of bytes into formatted ASCII.
            string asString = Encoding.ASCII.GetString(sdo.Data, 0, sdo.Result.Size);
            // new char[1] is an array holding one '\0' character, so trailing NUL padding is
            // removed first and then leading and trailing whitespace. The bytes for "AB" followed
            // by two zero bytes and a space-free tail come back as "AB". ASCII decoding turns
            // bytes above 0x7F into '?'.
            return asString.TrimEnd(new char[1]).Trim();
        }

        /// <summary>
        /// Reads a string value from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <returns>The combination of all data associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        protected byte[] GetDeviceDictionaryOctetString(string parameterName)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryOctetString");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];
            
            // The name-based OctetString reader does not check the lookup result; a null object is
            // caught by the validator as ArgumentNullException.
            return this.GetDeviceDictionaryOctetString(communicationVarObj);
        }

        /// <summary>
        /// Reads an OctetString value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <returns>The combination of all data associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        protected byte[] GetDeviceDictionaryOctetString(CanIndex index)
        {
            return this.GetDeviceDictionaryOctetString(index.Index, index.SubIndex);
        }

        /// <summary>
        /// Reads an OctetString value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index.</param>
        /// <param name="subIndex">Dictionary entry subindex.</param>
        /// <returns>The combination of all data associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        [CLSCompliant(false)]
        protected byte[] GetDeviceDictionaryOctetString(ushort index, byte subIndex)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index, subIndex);
            // Widens the index pair for the lookup, then goes through the object overload, which
            // does the validation and trimming.
            byte[] eds = this.GetDeviceDictionaryOctetString(communicationVarObj);

            return eds;
        }

        /// <summary>
        /// Reads an OctetString value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <returns>The combination of all data associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        protected byte[] GetDeviceDictionaryOctetString(CommunicationVarObject communicationObject)
        {
            // Only OctetString entries pass, and the SDO is read with the dictionary Size.
            ValidateReadCommunicationVarObject(communicationObject, DictionaryEntryDataType.OctetString, "GetDeviceDictionaryOctetString");

            byte[] bytes;

            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, communicationObject.Size);
            // When the buffer is longer than the reported transfer size, only the first
            // Result.Size bytes are copied out. For example, Data of 8 bytes with Result.Size 5
            // gives a 5-byte array.
            if (sdo.Data.Length > sdo.Result.Size)
            {
                bytes = new byte[sdo.Result.Size];
                for (int i = 0; i < sdo.Result.Size; i++)
                {
                    bytes[i] = sdo.Data[i];
                }
            }
            else
            {
                // Otherwise the Sdo's own Data array is returned without copying, so the caller
                // holds the same array object that the Sdo holds.
                bytes = sdo.Data;
            }

            return bytes;
        }

        /// <summary>
        /// Reads an ByteArray value from the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <param name="maxEntrySize">the maximum ByteArray object size in bytes.</param>
        /// <returns>The combination of all data associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        protected byte[] GetDeviceDictionaryByteArray(CanIndex index, int maxEntrySize)
        {            
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            // No null check is made on index; its index and subindex are widened to int for the
            // lookup.
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index.Index, index.SubIndex);

            return this.GetDeviceDictionaryByteArray(communicationVarObj, maxEntrySize);
        }

        /// <summary>
        /// Reads an ByteArray value from the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="maxEntrySize">the maximum ByteArray object size in bytes.</param>
        /// <returns>The combination of all data associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        protected byte[] GetDeviceDictionaryByteArray(string parameterName, int maxEntrySize)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("GetDeviceDictionaryByteArray");
            }
            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];
            // Unlike the other name-based readers, this one catches a failed lookup here and
            // reports it as an ArgumentException naming the parameter, before the object overload
            // is reached.
            if (communicationVarObj == null)
            {
                throw NewParameterNameArgumentException("GetDeviceDictionaryByteArray", parameterName);
            }

            return this.GetDeviceDictionaryByteArray(communicationVarObj, maxEntrySize);
        }

        /// <summary>
        /// Reads an ByteArray value from the Object Dictionary.
        /// </summary>
        /// <param name="communicationObject">Dictionary object to read.</param>
        /// <param name="maxEntrySize">the maximum ByteArray object size in bytes.</param>
        /// <returns>The combination of all data associated with the ParameterName.</returns>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        protected byte[] GetDeviceDictionaryByteArray(CommunicationVarObject communicationObject, int maxEntrySize)
        {
            // This reader does no data-type check, so it reads any entry as raw bytes. Only the
            // null check and the WriteOnly check apply.
            if (communicationObject == null)
            {
                throw new ArgumentNullException("communicationObject", "Communication object is a null reference when attempting dictionary read of an array.");
            }
            
            VarObject dictionaryObject = communicationObject.DictionaryObject;
            if (dictionaryObject != null)
            {
                if (dictionaryObject.AccessType == DictionaryEntryAccessType.WriteOnly)
                {
                    throw NewGetValueAccessTypeArgumentException(communicationObject, "GetDeviceDictionaryByteArray");
                }
            }
            
            // The request size is the caller's maxEntrySize rather than the dictionary Size, so
            // the caller sets the upper bound of the transfer.
            Sdo sdo = this.ds301Device.SdoRead(communicationObject.Index, communicationObject.SubIndex, maxEntrySize);
            // The result array is sized from Result.Size, the bytes actually transferred. With
            // maxEntrySize 64 and 20 bytes returned, the caller gets a 20-byte array.
            byte[] bytes = new byte[sdo.Result.Size];
            Array.Copy(sdo.Data, bytes, bytes.Length);

            return bytes;
        }

        /// <summary>
        /// Validates the host's side of a communication object.
        /// </summary>
        /// <param name="communicationVarObj">The object to validate.</param>
        /// <param name="setType">The expected set type.</param>
        /// <param name="parameterName">The parameter name in the communication object dictionary.</param>
        protected static void ValidateWriteCommunicationVarObject(
            CommunicationVarObject communicationVarObj,
            DictionaryEntryDataType setType, 
            string parameterName)
        {
            if (communicationVarObj == null)
            {
                // A null object is reported as an unknown parameter name under the method name
                // SetDeviceDictionaryValue, the name every writer shares.
                throw NewParameterNameArgumentException("SetDeviceDictionaryValue", parameterName);
            }

            CommunicationVarObject comVarObj = communicationVarObj;
            DictionaryEntryDataType cDataType = (DictionaryEntryDataType)comVarObj.DataType;
            // The target entry's dictionary type must equal setType exactly. Writing an int to an
            // Integer16 entry throws ArgumentException before anything is sent.
            if (cDataType != setType)
            {
                throw NewSetValueDataTypeArgumentException(comVarObj, setType);
            }

            VarObject dictionaryObject = comVarObj.DictionaryObject;
            if (dictionaryObject != null)
            {
                // Writes are refused with ApplicationException for ReadOnly and Constant entries,
                // while WriteOnly and other access types pass. Entries without a DictionaryObject
                // skip this check.
                if ((dictionaryObject.AccessType == DictionaryEntryAccessType.ReadOnly)
                    || (dictionaryObject.AccessType == DictionaryEntryAccessType.Constant))
                {      
                    throw NewSetValueAccessTypeArgumentException(comVarObj);
                }
            }
        }

        /// <summary>
        /// Validates the host's side of a communication object.
        /// </summary>
        /// <param name="communicationVarObject">The object to validate.</param>
        /// <param name="setType">The expected set type.</param>
        protected static void ValidateWriteCommunicationVarObject(
            CommunicationVarObject communicationVarObject,
            DictionaryEntryDataType setType)
        {
            if (communicationVarObject == null)
            {
                // Applies the same type and access rules as the three-argument overload; only the
                // null case differs, surfacing here as ArgumentNullException.
                throw new ArgumentNullException("communicationVarObject","Communication object not is a null reference.");
            }

            CommunicationVarObject comVarObj = communicationVarObject;
            DictionaryEntryDataType cDataType = (DictionaryEntryDataType)comVarObj.DataType;
            if (cDataType != setType)
            {
                throw NewSetValueDataTypeArgumentException(comVarObj, setType);
            }

            VarObject dictionaryObject = comVarObj.DictionaryObject;
            if (dictionaryObject != null)
            {
                if ((dictionaryObject.AccessType == DictionaryEntryAccessType.ReadOnly)
                    || (dictionaryObject.AccessType == DictionaryEntryAccessType.Constant))
                {
                    throw NewSetValueAccessTypeArgumentException(comVarObj);
                }
            }
        }

        /// <summary>
        /// Sets an sbyte value in the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]          
        protected void SetDeviceDictionaryValue(string parameterName, sbyte value)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("SetDeviceDictionaryValue");
            }

            // A missing name flows into the object overload as null, which then throws
            // ArgumentNullException for communicationVarObj.
            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            this.SetDeviceDictionaryValue(communicationVarObj, value);
        }

        /// <summary>
        /// Sets an sbyte value in the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]  
        protected void SetDeviceDictionaryValue(CanIndex index, sbyte value)
        {
            // A null CanIndex is rejected before the lookup with ArgumentNullException naming
            // index. A lookup that finds nothing is passed on and rejected by the object overload.
            if (null != index)
            {
                CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(index);
                this.SetDeviceDictionaryValue(communicationVarObj, value);
            }
            else
            {
                throw new ArgumentNullException("index");
            }
        }

        /// <summary>
        /// Sets an sbyte value in the Object Dictionary.
        /// </summary>        
        /// <param name="communicationVarObj">Dictionary communication variable object to be set.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CommunicationVarObject communicationVarObj, sbyte value)
        {
            // The null check has to come before validation, because varObj.ParameterName is read
            // to build the validator's arguments.
            if (communicationVarObj == null)
            {
                throw new ArgumentNullException("communicationVarObj");
            }

            CommunicationVarObject varObj = communicationVarObj;

            // Validation happens before the byte conversion, so a wrong type, or a ReadOnly or
            // Constant entry, sends nothing.
            ValidateWriteCommunicationVarObject(varObj, DictionaryEntryDataType.Integer8, varObj.ParameterName);

            // In the default unchecked context the cast keeps the two's-complement bits, so -1
            // becomes 0xFF and -128 becomes 0x80.
            byte[] buffer = new byte[] { (byte)value };

            // All typed writers end in the byte[] overload, which chooses between a PDO and an SDO
            // transfer.
            this.SetDeviceDictionaryValue(varObj, buffer);
        }

        /// <summary>
        /// Sets a short value in the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(string parameterName, short value)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("SetDeviceDictionaryValue");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            this.SetDeviceDictionaryValue(communicationVarObj, value);
        }

        /// <summary>
        /// Sets a short value in the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CanIndex index, short value)
        {
            if (null != index)
            {
                CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(index);
                this.SetDeviceDictionaryValue(communicationVarObj, value);
            }
            else
            {
                throw new ArgumentNullException("index");
            }
        }
        
        /// <summary>
        /// Sets a short value in the Object Dictionary.
        /// </summary>        
        /// <param name="communicationVarObj">Dictionary communication variable object to be set.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CommunicationVarObject communicationVarObj, short value)
        {
            if (communicationVarObj == null)
            {
                throw new ArgumentNullException("communicationVarObj");
            }

            CommunicationVarObject varObj = communicationVarObj;

            // Only Integer16 entries accept a short; an Unsigned16 entry needs the ushort
            // overload.
            ValidateWriteCommunicationVarObject(varObj, DictionaryEntryDataType.Integer16, varObj.ParameterName);

            // BitConverter.GetBytes yields 2 bytes in platform byte order; 0x1234 becomes 34 12 on
            // little-endian hosts.
            this.SetDeviceDictionaryValue(varObj, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Sets an int value in the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(string parameterName, int value)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("SetDeviceDictionaryValue");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            this.SetDeviceDictionaryValue(communicationVarObj, value);
        }

        /// <summary>
        /// Sets an int value in the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CanIndex index, int value)
        {
            if (null != index)
            {
                CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(index);
                this.SetDeviceDictionaryValue(communicationVarObj, value);
            }
            else
            {
                throw new ArgumentNullException("index");
            }
        }
        
        /// <summary>
        /// Sets an int value in the Object Dictionary.
        /// </summary>        
        /// <param name="communicationVarObj">Dictionary communication variable object to be set.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CommunicationVarObject communicationVarObj, int value)
        {
            if (communicationVarObj == null)
            {
                throw new ArgumentNullException("communicationVarObj");
            }

            CommunicationVarObject varObj = communicationVarObj;

            ValidateWriteCommunicationVarObject(varObj, DictionaryEntryDataType.Integer32, varObj.ParameterName);

            // Four bytes in platform byte order; -2 becomes FE FF FF FF on little-endian hosts.
            this.SetDeviceDictionaryValue(varObj, BitConverter.GetBytes(value));
        }
                
        /// <summary>
        /// Sets an Byte value in the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]  
        protected void SetDeviceDictionaryValue(string parameterName, byte value)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("SetDeviceDictionaryValue");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            this.SetDeviceDictionaryValue(communicationVarObj, value);
        }

        /// <summary>
        /// Sets an Byte value in the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]  
        protected void SetDeviceDictionaryValue(CanIndex index, byte value)
        {
            if (null != index)
            {
                CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(index);
                this.SetDeviceDictionaryValue(communicationVarObj, value);
            }
            else
            {
                throw new ArgumentNullException("index");
            }
        }

        /// <summary>
        /// Sets an Byte value in the Object Dictionary.
        /// </summary>        
        /// <param name="communicationVarObj">Dictionary communication variable object to be set.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>  
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CommunicationVarObject communicationVarObj, byte value)
        {
            if (communicationVarObj == null)
            {
                throw new ArgumentNullException("communicationVarObj");
            }

            CommunicationVarObject varObj = communicationVarObj;

            // Only Unsigned8 entries accept a byte; an Integer8 entry needs the sbyte overload
            // even for values 0 to 127.
            ValidateWriteCommunicationVarObject(varObj, DictionaryEntryDataType.Unsigned8, varObj.ParameterName);

            byte[] buffer = new byte[] { value };

            this.SetDeviceDictionaryValue(varObj, buffer);
        }

        /// <summary>
        /// Sets an ushort value in the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(string parameterName, ushort value)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("SetDeviceDictionaryValue");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            this.SetDeviceDictionaryValue(communicationVarObj, value);
        }

        /// <summary>
        /// Sets an ushort value in the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CanIndex index, ushort value)
        {
            if (null != index)
            {
                CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(index);
                this.SetDeviceDictionaryValue(communicationVarObj, value);
            }
            else
            {
                throw new ArgumentNullException("index");
            }
        }

        /// <summary>
        /// Sets an ushort value in the Object Dictionary.
        /// </summary>        
        /// <param name="communicationVarObj">Dictionary communication variable object to be set.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CommunicationVarObject communicationVarObj, ushort value)
        {
            if (communicationVarObj == null)
            {
                throw new ArgumentNullException("communicationVarObj");
            }

            CommunicationVarObject varObj = communicationVarObj;

            ValidateWriteCommunicationVarObject(varObj, DictionaryEntryDataType.Unsigned16, varObj.ParameterName);

            // Two bytes in platform byte order; 65534 becomes FE FF, which the UInt16 reader
            // decodes back to the same value.
            this.SetDeviceDictionaryValue(varObj, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Sets an uint value in the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(string parameterName, uint value)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("SetDeviceDictionaryValue");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            this.SetDeviceDictionaryValue(communicationVarObj, value);
        }

        /// <summary>
        /// Sets an uint value in the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CanIndex index, uint value)
        {
            if (null != index)
            {
                CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(index);
                this.SetDeviceDictionaryValue(communicationVarObj, value);
            }
            else
            {
                throw new ArgumentNullException("index");
            }
        }

        /// <summary>
        /// Sets an uint value in the Object Dictionary.
        /// </summary>        
        /// <param name="communicationVarObj">Dictionary communication variable object to be set.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CommunicationVarObject communicationVarObj, uint value)
        {
            if (communicationVarObj == null)
            {
                throw new ArgumentNullException("communicationVarObj");
            }

            CommunicationVarObject varObj = communicationVarObj;

            ValidateWriteCommunicationVarObject(varObj, DictionaryEntryDataType.Unsigned32, varObj.ParameterName);

            // Four bytes in platform byte order; 0x12345678 becomes 78 56 34 12 on little-endian
            // hosts.
            this.SetDeviceDictionaryValue(varObj, BitConverter.GetBytes(value));
        }
        
        /// <summary>
        /// Sets a float value in the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(string parameterName, float value)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("SetDeviceDictionaryValue");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            this.SetDeviceDictionaryValue(communicationVarObj, value);
        }

        /// <summary>
        /// Sets a float value in the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CanIndex index, float value)
        {
            if (null != index)
            {
                CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(index);
                this.SetDeviceDictionaryValue(communicationVarObj, value);
            }
            else
            {
                throw new ArgumentNullException("index");
            }
        }

        /// <summary>
        /// Sets a float value in the Object Dictionary.
        /// </summary>        
        /// <param name="communicationVarObj">Dictionary communication variable object to be set.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>
        /// <exception cref="System.ArgumentException">If the name does not exist in the dictionary.</exception>
        [CLSCompliant(false)]
        protected void SetDeviceDictionaryValue(CommunicationVarObject communicationVarObj, float value)
        {
            if (communicationVarObj == null)
            {
                throw new ArgumentNullException("communicationVarObj");
            }

            CommunicationVarObject varObj = communicationVarObj;

            ValidateWriteCommunicationVarObject(varObj, DictionaryEntryDataType.Real32, varObj.ParameterName);

            // Four IEEE 754 bytes; 1.0f becomes 00 00 80 3F on little-endian hosts.
            this.SetDeviceDictionaryValue(varObj, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Sets a string value in the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentNullException">If the name is null.</exception>        
        protected void SetDeviceDictionaryValue(string parameterName, string value)
        {
            if (parameterName == null)
            {
                throw NewNullParameterNameArgumentException("SetDeviceDictionaryValue");
            }

            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];

            // The name-aware validator is used, so an unknown name gives an ArgumentException
            // naming it. The string's length is not checked against the entry Size at this point.
            ValidateWriteCommunicationVarObject(communicationVarObj, DictionaryEntryDataType.VisibleString, parameterName);

            // ASCII encoding turns each character into one byte and replaces non-ASCII characters
            // with '?'; a null value throws ArgumentNullException from GetBytes. No terminating
            // zero is appended. If the entry is the only object of a receive PDO, the byte count
            // must equal the entry Size exactly, so "ABC" written to a 4-byte entry throws in the
            // next overload.
            byte[] buffer = Encoding.ASCII.GetBytes(value);

            this.SetDeviceDictionaryValue(communicationVarObj, buffer);
        }

        /// <summary>
        /// Sets an OctetString value in the Object Dictionary.
        /// </summary>
        /// <param name="parameterName">Dictionary entry name.</param>
        /// <param name="value">The value to set.</param>
        protected void SetDeviceDictionaryValue(string parameterName, byte[] value)
        {
            // This overload has no null-name check and does no type or access validation. The
            // bytes go straight to the object overload, which checks only for a null object.
            CommunicationVarObject communicationVarObj = this.Dictionary.CommunicationVarObjects[parameterName];
            
            this.SetDeviceDictionaryValue(communicationVarObj, value);
        }

        /// <summary>
        /// Sets an OctetString value in the Object Dictionary.
        /// </summary>
        /// <param name="index">Dictionary entry index with subindex.</param>
        /// <param name="value">The value to set.</param>
        protected void SetDeviceDictionaryValue(CanIndex index, byte[] value)
        {
            ReadOnlyCommunicationVarObjectCollection cvCol = this.Dictionary.CommunicationVarObjects;
            // Unlike the typed CanIndex overloads, there is no null check on index before its
            // fields are read; the looked-up object is passed on without type or access
            // validation.
            CommunicationVarObject communicationVarObj = cvCol.GetCommunicationObjectByIndex(index.Index, index.SubIndex);
  
            this.SetDeviceDictionaryValue(communicationVarObj, value);
        }

        /// <summary>
        /// Sets an OctetString value in the Object Dictionary.
        /// </summary>
        /// <param name="communicationVarObj">Dictionary object to set.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="System.ArgumentException">
        ///     If the PDO size does not match the dictionary size.
        /// </exception>
        protected void SetDeviceDictionaryValue(CommunicationVarObject communicationVarObj, byte[] value)
        {
            // Every writer ends here, and this is the only place that chooses between a PDO
            // transfer and an SDO transfer.
            if (communicationVarObj == null)
            {
                throw new ArgumentNullException("communicationVarObj", "CanNode.SetDeviceDictionaryValue");
            }

            // The PDO path is taken only when the entry is mapped into a receive PDO as that PDO's
            // only object. When several objects share the PDO, this method holds only this
            // object's bytes, so it writes by SDO instead, as it does for every unmapped entry.
            // The SDO path sends value as given, with no size check.
            if (communicationVarObj.IsReceivePdoMapped == true && communicationVarObj.NumberOfReceivePdoMappedObjects == 1)
            {
                // Single object mapped PDO.
                Pdo pdo = new Pdo(communicationVarObj.ReceivePdoCobId, (byte)communicationVarObj.Size);
                // A CAN frame carries at most 8 data bytes, and the array must also match the
                // entry Size exactly: a 2-byte array passes for Size 2, while a 3-byte array
                // throws ArgumentException. Buffer.BlockCopy then copies Size bytes into pdo.Data
                // starting at ReceivePdoPosition, used as a byte offset, and the frame goes out
                // through DS301Device.TransmitPdo.
                if (value.Length > 8 || value.Length != communicationVarObj.Size)
                {
                    throw new System.ArgumentException("[CanNode.SetDeviceDictionaryValue] Invalid byte array size.", "value");
                }

                // Copy the byte values from the incoming array into the PDO object.
                Buffer.BlockCopy(value, 0, pdo.Data, communicationVarObj.ReceivePdoPosition, communicationVarObj.Size);
                // Write the PDO.
                this.DS301Device.TransmitPdo(pdo);
            }
            else
            {
                // Use SDO.
                this.ds301Device.SdoWrite(communicationVarObj.Index, communicationVarObj.SubIndex, value);
            }
        }

        /// <summary>
        /// Unregisters the registered Process Data Object (PDO) events.
        /// </summary>
        private void UnregisterPdoEvents()
        {
            // Each stored pair is unregistered using a Pdo rebuilt from the stored CobId, so the
            // device receives the same COB-ID and the same delegate. Pairs with a null key or
            // value are skipped, and the list is not cleared afterwards.
            foreach (DictionaryEntry entry in this.pdoEventHandlers)
            {
                if (entry.Value != null && entry.Key != null)
                {
                    // The key is cast to CobId and must be one. A value of any other delegate type
                    // turns into null through the as cast and is passed on as null.
                    this.UnregisterPdoEvent(new Pdo((CobId)entry.Key), entry.Value as EventHandler<PdoReceivedEventArgs>);
                }
            }
        }

        /// <summary>
        /// Unregisters the registered Error Emergency (EMCY) events.
        /// </summary>
        private void UnregisterCanEmcyEvents()
        {
            // Follows the same pattern for EMCY handlers, keyed by node id.
            foreach (DictionaryEntry entry in this.canEmcyEventHandlers)
            {
                if (entry.Value != null && entry.Key != null)
                {
                    // The (byte) cast unboxes the key, which succeeds because RegisterCanEmcyEvent
                    // stores its nodeId parameter, a byte, as the key.
                    this.UnregisterCanEmcyEvent((byte)entry.Key, entry.Value as EventHandler<CanEmcyReceivedEventArgs>);
                }
            }
        }

        /// <summary>
        /// Handles the transmit Process Data Object (PDO) from the CanNode.
        /// </summary>
        /// <param name="sender">The sender/callback of this method.</param>
        /// <param name="e">The Process Data Object (PDO) flagged event.</param>
        private void OnReceiveTransmitPdo(object sender, PdoReceivedEventArgs e)
        {
            // Get the Transmit Pdo Map.
            PdoMap pdoMap = null;
            // The first transmit map whose BaseCobId equals the Id of the received frame's COB-ID
            // is used. Later maps with the same base ID are never consulted.
            foreach (PdoMap tempMap in this.Dictionary.TransmitPdoMaps)
            {
                if (tempMap.BaseCobId.Equals(e.Pdo.CobId.Id))
                {
                    pdoMap = tempMap;
                    break;
                }
            }

            // A PDO with no matching transmit map is ignored silently, with no log message.
            if (pdoMap == null)
            {
                return; // no transmit pdo map found.
            }

            // Every processor is compared against every object in the map, so one frame can feed
            // several processors and the work per frame grows with processors times mapped
            // objects.
            PdoVarObjectCollection pdoObjects = pdoMap.PdoVarObjects;

            // Find the data processor.
            foreach (PdoDataProcessor dataProcessor in this.txObjectHandlerList.ToArray())
            {
                ushort index = dataProcessor.Object.MappedObject.Index;
                byte subIndex = dataProcessor.Object.MappedObject.SubIndex;

                foreach (PdoVarObject pdoObject in pdoObjects)
                {
                    // A processor matches only when index, subindex and bit position all agree. If
                    // the same index and subindex are mapped twice at different bit positions,
                    // only the processor with the matching position is fed.
                    if (index == pdoObject.MappedObject.Index && subIndex == pdoObject.MappedObject.SubIndex)
                    {
                        if (dataProcessor.Object.BitPosition.Equals(pdoObject.BitPosition))
                        {
                            if (log.IsTraceEnabled)
                            {
                            log.TraceFormat(
                                "OnReceiveTransmitPdo NodeID: {0:X}, CodeID: {1:X}, Mapped object: {2} [{3:X}, {4}]",
                                this.NodeId,
                                pdoMap.CobId,
                                pdoObject.MappedObject.Name,
                                pdoObject.MappedObject.Index,
                                pdoObject.MappedObject.SubIndex);
                            }

                            // The whole PDO payload is passed, not a slice, so the processor
                            // receives the bytes of every object in the frame.
                            dataProcessor.ProcessData(e.Pdo.Data);
                        }
                    }
                }
            }
        }       

        /// <summary>
        /// Creates an new argument null exception instance for read null parameter exceptions.
        /// </summary>
        /// <param name="method">The name of the originating method.</param>
        /// <returns>Returns an instance of an argument null exception.</returns>
        private static ArgumentNullException NewNullParameterNameArgumentException(string method)
        {
            // The method name is embedded in brackets, giving for example
            // "[CanNode.GetDeviceDictionaryInt16] null parameter name".
            string message = string.Format("[CanNode.{0}] null parameter name", method);
            return new ArgumentNullException(message);
        }

        /// <summary>
        /// Creates an new argument exception instance for read unexpected parameters exceptions.
        /// </summary>
        /// <param name="methodName">The name of the originating method.</param>
        /// <param name="parameterName">The value of the argument causing this exception.</param>
        /// <returns>Returns an instance of an argument exception.</returns>
        private static ArgumentException NewParameterNameArgumentException(string methodName, string parameterName)
        {
            // The message names both the method and the missing name, for example
            // "[CanNode.SetDeviceDictionaryValue] specified parameter name [Gain] not found in
            // object dictionary".
            string message = string.Format(
                "[CanNode.{0}] specified parameter name [{1}] not found in object dictionary", 
                methodName, 
                parameterName);
            return new ArgumentException(message);
        }

        /// <summary>
        /// Creates an new argument exception instance for read type expectation exceptions.
        /// </summary>
        /// <param name="communicationVarObj">Communication variable object</param>
        /// <param name="getType">The data type expected.</param>
        /// <param name="methodName">The name of the originating method.</param>
        /// <returns>Returns an instance of an argument exception.</returns>
        private static ArgumentException NewGetValueDataTypeArgumentException(
            CommunicationVarObject communicationVarObj,
            DictionaryEntryDataType getType,  
            string methodName)
        {
            CommunicationVarObject comVarObj = communicationVarObj;
            // The actual type is read from the entry so the message can show both types. Index and
            // subindex are rendered in hex without padding.
            DictionaryEntryDataType cDataType = (DictionaryEntryDataType)comVarObj.DataType;

            string message = string.Format(
                "CanNode.{0} Attempt to read a [{1}] from entry [{2}sub{3}] with type [{4}].",
                methodName,
                getType,
                comVarObj.Index.ToString("X"),
                comVarObj.SubIndex.ToString("X"),
                cDataType);
            return new ArgumentException(message);
        }

        /// <summary>
        /// Creates an new application exception instance for get access exceptions.
        /// </summary>
        /// <param name="communicationVarObj">Communication variable object</param>
        /// <param name="methodName">The name of the originating method.</param>
        /// <returns>Returns an instance of an argument exception.</returns>
        private static ApplicationException NewGetValueAccessTypeArgumentException(CommunicationVarObject communicationVarObj, string methodName)
        {
            // Reports the entry's AccessType as it stands, for example "Attempt to read [1010sub1]
            // with access type [WriteOnly]".
            string message = string.Format(
                "CanNode.{0} Attempt to read [{1}sub{2}] with access type [{3}].", 
                methodName,
                communicationVarObj.Index.ToString("X"), 
                communicationVarObj.SubIndex.ToString("X"), 
                communicationVarObj.AccessType);
            return new ApplicationException(message);
        }

        /// <summary>
        /// Creates an new application exception instance for read/write type expectation exceptions.
        /// </summary>
        /// <param name="communicationVarObj">Communication variable object</param>
        /// <param name="setType">The set type expected.</param>
        /// <returns>Returns an instance of an application exception.</returns>
        private static ArgumentException NewSetValueDataTypeArgumentException(
            CommunicationVarObject communicationVarObj, DictionaryEntryDataType setType)
        {
            CommunicationVarObject comVarObj = communicationVarObj;
            DictionaryEntryDataType cDataType = (DictionaryEntryDataType)comVarObj.DataType;

            // Uses the same layout as the read message, with the method name fixed to
            // SetDeviceDictionaryValue because every writer goes by that name.
            string message = string.Format(
               "CanNode.SetDeviceDictionaryValue Attempt to write a [{0}] to entry [{1}sub{2}] with type [{3}].",
               setType,
               comVarObj.Index.ToString("X"),
               comVarObj.SubIndex.ToString("X"),
               cDataType);
            return new ArgumentException(message);
        }

        /// <summary>
        /// Creates an new application exception instance for read/write access exceptions.
        /// </summary>
        /// <param name="communicationVarObj">Communication variable object</param>        
        /// <returns>Returns an instance of an application exception.</returns>
        private static ApplicationException NewSetValueAccessTypeArgumentException(CommunicationVarObject communicationVarObj)
        {
            // Reports the access type that blocked the write, for example ReadOnly or Constant,
            // with index and subindex in hex.
            string message = string.Format(
                "CanNode.SetDeviceDictionaryValue Attempt to write [{0}sub{1}] with access type [{2}].", 
                communicationVarObj.Index.ToString("X"),
                communicationVarObj.SubIndex.ToString("X"), 
                communicationVarObj.AccessType);
            return new ApplicationException(message);
        }

        /// <summary>
        /// Allows an object to try to free resources and perform other
        /// cleanup operations before it is reclaimed by garbage collection.
        /// </summary>
        /// <remarks>
        /// CAN node cleanup instructions can place on both the constructor and 
        /// finalization portions of this method.
        /// </remarks>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            // The lock and the flag check together make the body run at most once, even when two
            // threads call Dispose at the same time.
            lock (this)
            {
                if (!this.isDisposed)
                {
                    // Dispose managed resources.
                    if (disposeManagedResources)
                    {
                        // Managed cleanup runs only for explicit disposal. The finalizer path
                        // passes false and touches no other managed objects, since those may
                        // already have been finalized. PDO handlers are unregistered before EMCY
                        // handlers.
                        this.UnregisterPdoEvents();
                        this.UnregisterCanEmcyEvents();                        
                    }

                    // Set even when disposeManagedResources is false, so a node reached only by
                    // the finalizer also reports IsDisposed.
                    this.isDisposed = true;
                }
            }
        }

        /// <summary>
        /// Releases all resources used by the IDisposable object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Called after managed cleanup so that the finalizer never runs Dispose(false) for a
            // node that was already disposed explicitly.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~CanNode()
        {
            // Passes false so that no calls into the device are made from the finalizer thread.
            this.Dispose(false);
        }

        #region IDS301Device Members

        /// <summary>
        /// Sends SDO data to this CAN device.
        /// </summary>
        /// <param name="index">An unsigned 16-bit integer that represents the Object Dictionary index of the SDO to write to.</param>
        /// <param name="subIndex">An unsigned 8 bit integer that represents Object Dictionary subindex of the SDO to write to.</param>
        /// <param name="buffer">An array of unsigned bytes representing the data to send to the device.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when a null value is pass in for buffer.
        /// System.ArgumentOutOfRangeException Thrown when an invalid value is pass in for subIndex.
        /// </exception>
        /// <exception cref="EllalinException">
        /// Thrown when an unexpected Result is returned from the CAN DLL SdoWrite function.
        /// </exception>
        [CLSCompliant(false)]
        public void SdoWrite(ushort index, byte subIndex, byte[] buffer)
        {
            // Passes straight through with no dictionary lookup or validation, so any index and
            // subindex can be written.
            this.ds301Device.SdoWrite(index, subIndex, buffer);
        }

        /// <summary>
        /// Sends SDO data to this CAN device with an initialized SDO object.
        /// </summary>
        /// <param name="sdo">The Service Data Object (SDO) to send.</param>
        /// <remarks>
        /// Throws a null argument exception if the SDO is a null reference.  
        /// Throws an application exception when the SDO access is invalid.
        /// </remarks>
        public void SdoWrite(Sdo sdo)
        {
            this.ds301Device.SdoWrite(sdo);
        }

        /// <summary>
        /// Receives SDO data from this CAN device.
        /// </summary>
        /// <param name="index">An unsigned 16-bit integer that represents the Object Dictionary index of the SDO to read.</param>
        /// <param name="subIndex">An unsigned 8 bit integer that represents the Dictionary subindex of the SDO to read.</param>
        /// <param name="size">
        /// An unsigned 8 bit integer that represents the expected size in the bytes of the SDO to read.
        /// </param>
        /// <exception cref="System.ArgumentNullException">Thrown when a null value is returned from 
        /// the SdoUploadEventArgs SDO reply.
        /// </exception>
        [CLSCompliant(false)]
        public Sdo SdoRead(ushort index, byte subIndex, int size)
        {
            // A raw read: the size is forwarded as given, and the caller decodes the returned Sdo
            // itself.
            return this.ds301Device.SdoRead(index, subIndex, size);
        }

        /// <summary>
        /// Receives SDO data from this CAN device with an initialized SDO object.
        /// </summary>
        /// <param name="sdo">The Service Data Object (SDO) to send.</param>
        /// <remarks>
        /// Throws a null argument exception if the SDO is a null reference.  
        /// Throws an application exception when the SDO access is invalid.
        /// </remarks>
        public void SdoRead(Sdo sdo)
        {
            this.ds301Device.SdoRead(sdo);
        }

        /// <summary>
        /// Sets the Process Data Object (PDO) to use in transmissions and requests.
        /// </summary>
        /// <param name="pdo">The Process Data Object (PDO) to set.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when pdo is a null reference.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when the PDO size is invalid.</exception>
        public void RegisterPdo(Pdo pdo)
        {
            // Forwards to the wrapped device without recording anything.
            this.ds301Device.RegisterPdo(pdo);
        }

        /// <summary>
        /// Gets (reads) Process Data Object (PDO) data from CAN bus cache.
        /// </summary>
        /// <returns>A Process Data Object (PDO) object with the latest data from the network cache.</returns>
        /// <remarks>
        /// Throws an argument out of range exception if the SDO size is invalid.
        /// </remarks>
        public Pdo GetPdo()
        {
            return this.ds301Device.GetPdo();
        }

        /// <summary>
        /// Sends/writes Process Data Object (PDO) data to the CAN device.
        /// </summary>
        /// <param name="pdo">The Process Data Object (PDO) to send.</param>
        public void TransmitPdo(Pdo pdo)
        {
            // The single-object PDO write path above sends its frames this way; no size or content
            // check is made here.
            this.ds301Device.TransmitPdo(pdo);
        }

        /// <summary>
        /// Requests Process Data Object (PDO) data from the CAN device.
        /// </summary>
        /// <param name="pdo">The Process Data Object (PDO) to send.</param>
        /// <remarks> 
        /// Throws a null argument exception if the SDO is a null reference.  
        /// Throws an application exception when the PDO framework access is invalid.
        /// </remarks>
        public void RequestPdo(Pdo pdo)
        {
            // RequestAllTransmitPDOs calls this once for each enabled, RTR-allowed transmit map.
            this.ds301Device.RequestPdo(pdo);
        }

        /// <summary>
        /// Registers the event handler for the transmit received Process Data Object (PDO) from the CAN device.
        /// </summary>
        /// <param name="pdo">The registered Process Data Object (PDO). </param>
        /// <param name="callback">The event handler;</param>
        /// <exception cref="System.ArgumentNullException">
        /// Throws an ArgumentNullException when pdo or callback is a null reference.
        /// </exception>
        public void RegisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback)
        {
            // Registers first and records afterwards, so if the device call throws, nothing is
            // recorded and Dispose has nothing extra to undo.
            this.ds301Device.RegisterPdoEvent(pdo, callback);

            // Save the pdo event handler so that it can be unregistered later
            DictionaryEntry eventHandlerDictEntry = new DictionaryEntry(pdo.CobId, callback);
            // Records the CobId taken from the pdo argument. Registering the same pdo and callback
            // twice records two entries, and Dispose unregisters both.
            this.pdoEventHandlers.Add(eventHandlerDictEntry);
        }

        /// <summary>
        /// Unregisters the event handler for the transmit received Process Data Object (PDO) from the CAN device.
        /// </summary>
        /// <param name="pdo">The registered Process Data Object (PDO). </param>
        /// <param name="callback">The event handler;</param>
        public void UnregisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback)
        {
            // Only forwards; the matching entry stays in pdoEventHandlers, so Dispose will
            // unregister it again.
            this.ds301Device.UnregisterPdoEvent(pdo, callback);
        }

        /// <summary>
        /// Registers the event handler for a received Error Emergency (EMCY) message from the CAN device.
        /// </summary>
        /// <param name="nodeId">The nodeId going to receive the EMCY message.</param>
        /// <param name="callback">The event handler.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Throws an ArgumentNullException when callback is a null reference.
        /// </exception>
        public void RegisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback)
        {
            // Same order as for PDO handlers: the device registration comes first and the record
            // second.
            this.ds301Device.RegisterCanEmcyEvent(nodeId, callback);

            // Save the EMCY event handler for the node so that it can be unregistered later
            DictionaryEntry eventHandlerDictEntry = new DictionaryEntry(nodeId, callback);
            // The nodeId is boxed as a byte, which UnregisterCanEmcyEvents relies on when it
            // unboxes the key.
            this.canEmcyEventHandlers.Add(eventHandlerDictEntry);
        }

        /// <summary>
        /// Unregisters the event handler for a received Error Emergency (EMCY) message from the CAN device.
        /// </summary>
        /// <param name="nodeId">The nodeid registered for EMCY messages</param>
        /// <param name="callback">The event handler.</param>
        public void UnregisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback)
        {
            // Only forwards; the entry in canEmcyEventHandlers is kept and used again by Dispose.
            this.ds301Device.UnregisterCanEmcyEvent(nodeId, callback);
        }

        /// <summary>
        /// Gets this node's active CAN communications profile configuration.
        /// </summary>
        [CLSCompliant(false)]
        public IDS301CommunicationProfile CommunicationProfile
        {
            get
            {
                return this.ds301Device.CommunicationProfile;
            }
        }

        /// <summary>
        /// Gets this node's active CAN programming profile configuration.
        /// </summary>
        public IDS301ProgrammingProfile ProgrammingProfile
        {
            get
            {
                return this.ds301Device.ProgrammingProfile;
            }
        } 

        /// <summary>
        /// Gets the active CAN node dictionary configuration object of the requesting node.
        /// </summary>
        public ObjectDictionary Dictionary
        {
            get
            {
                // Every GetDeviceDictionary and SetDeviceDictionaryValue lookup goes through this
                // property, so the dictionary is read from the wrapped device on each call rather
                // than cached.
                return this.ds301Device.Dictionary;
           }
        }

        /// <summary>
        /// Gets this node's CAN channel master configuration object.
        /// </summary>
        public DeviceConfiguration Configuration
        {
            get
            {
                return this.ds301Device.Configuration;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean value indicating whether configuration changes are allowed.
        /// </summary>
        /// <remarks>
        /// Devices may begin operation if previously configured before the master boots up.
        /// </remarks>
        public bool IsConfigurationAllowed
        {
            get
            {
                // Only this property guards against a node built without a device, by throwing
                // InvalidOperationException; the other pass-through members dereference
                // ds301Device directly.
                if (this.ds301Device != null)
                {
                    return this.ds301Device.IsConfigurationAllowed;
                }

                throw new InvalidOperationException(
                    "CanNode.get_IsConfigurationAllowed, DS301 device is a null reference.");
            }

            set
            {
                if (this.ds301Device != null)
                {
                    this.ds301Device.IsConfigurationAllowed = value;
                }
                else
                {
                    throw new InvalidOperationException(
                        "CanNode.set_IsConfigurationAllowed, DS301 device is a null reference.");
                }
            }
        }
       
        /// <summary>
        /// Gets this node's configured CAN node identification number.
        /// </summary>
        public byte NodeId
        {
            get
            {
                // Every exception and log message above formats this id in hex, and
                // MultipleDeviceProfileModuleNumber's setter reads it before throwing.
                return this.ds301Device.NodeId;
            }
        }

        /// <summary>
        /// Gets a readable property of the current CAN network state.
        /// </summary>
        public NodeState NmtState
        {
            get
            {
                return this.ds301Device.NmtState;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean value indicating whether the CAN device supports
        /// DS301 V3.0 Draft 3 Sleep mode functional profile.
        /// </summary>
        public bool IsSleepModeSupported
        {
            get
            {
                return this.ds301Device.IsSleepModeSupported;
            }

            set
            {
                this.ds301Device.IsSleepModeSupported = value;
            }
        }

        #endregion
    }
}
