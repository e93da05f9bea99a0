/*
 * Wraps a native CANopen library behind one shared bridge object that callers reach through
 * Instance. Each public operation converts managed address, PDO and SDO types into the interop
 * structures held by the single ellalinCanInterface, calls it, and rethrows interop failures as
 * EllalinCanOpenException carrying the API return code. Initialize must load the library before
 * the other calls are used. Connect then installs native PDO and emergency callbacks, which arrive
 * in ReceivePdoEventHandler and ReceiveEmcyEventHandler and fan out first to per-COB-ID or
 * per-node handler sets and then to the blanket events. Disconnect reverses this and drops every
 * subscriber, and Dispose releases the handler sets and the interface.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.EllalinCan.Interop;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Represents a EllalinCan bridge controller
    /// </summary>
    [DefaultEvent("PdoReceived")]
    public class EllalinCanBridge : ICanInterface, IDisposable
    {
        #region Static Fields

        /// <summary>
        /// Logging mechanism for bridge behavior
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(EllalinCanBridge));

        /// <summary>
        /// Static instance of the EllalinCanBridge class (singleton pattern)
        /// The instance does not actually connect to the EllalinCAN Bridge until
        /// a call to Connect is made.  This allows for inspection of multiple
        /// bridges without the need to Disconnect/Connect to each.
        /// </summary>
        private static readonly EllalinCanBridge instance = new EllalinCanBridge();

        /// <summary>
        /// Static lock object; only Dispose takes it, so the isDisposed check and the cleanup after
        /// it happen as one step even if Dispose and the finalizer run at the same time.
        /// </summary>
        private static object syncRoot = new object();

        #endregion Static Fields


        #region Fields

        /// <summary>
        /// Set once the Dispose cleanup has run; because it is checked under syncRoot, a second
        /// Dispose call or the finalizer afterwards finds it true and does nothing.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Reported through IsInitialized; it is set only after Load returns without throwing, so a
        /// failed load leaves it as it was.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// Library name or path that Initialize gives to the interface; changing it after
        /// Initialize has no effect until Initialize is called again.
        /// </summary>
        private string ellalinCanOpenDll;

        /// <summary>
        /// The one interop object every operation delegates to; it is created with the shared
        /// instance, so connection state lives here and is shared by all users of Instance.
        /// </summary>
        private EllalinCanInterface ellalinCanInterface = new EllalinCanInterface();

        /// <summary>
        /// Handlers keyed by Pdo, run for each received PDO before the blanket PdoReceived event is
        /// raised.
        /// </summary>
        private RegisteredPdoEventHandlerSet pdoEventSet;
        /// <summary>
        /// Handlers keyed by node id, run for node emergencies before the blanket CanEmcyReceived
        /// event is raised.
        /// </summary>
        private RegisteredEmcyEventHandlerSet canEmcyEventSet;

        #endregion Fields


        #region Constructor/Destructor

        /// <summary>
        /// Private EllalinCanBridge constructor for singleton model
        /// </summary>
        private EllalinCanBridge()
        {
            // Default library name, used by Initialize unless the EllalinCanOpenDll property is
            // set first.
            ellalinCanOpenDll = "EllalinCANopen.dll";
            // Both sets are wrapped by Synchronized: registrations come from caller threads, while
            // Invoke runs on the callback thread that the log messages in OnPdoReceived and
            // OnCanEmcyReceived refer to.
            pdoEventSet = RegisteredPdoEventHandlerSet.Synchronized(new RegisteredPdoEventHandlerSet());
            canEmcyEventSet = RegisteredEmcyEventHandlerSet.Synchronized(new RegisteredEmcyEventHandlerSet());
        }

        #endregion Constructor/Destructor


        #region Methods

        /// <summary>
        /// The Connect method allows for the user to connect
        /// to a EllalinCan bridge at a specified IP and Mac address.
        /// </summary>
        /// <param name="address">BridgeAddress</param>
        /// <param name="checkForOpenConnection">indicate if connection should be checked first</param>
        /// <exception cref="EllalinCanOpenException"/>
        public void Connect(BridgeAddress address, bool checkForOpenConnection)
        {
            // The interface takes raw IP and MAC byte arrays rather than the managed address
            // types, so both are converted with GetAddressBytes before the call.
            EllalinCanBridgeAddress addr = new EllalinCanBridgeAddress();
            addr.IPAddress = address.IPAddress.GetAddressBytes();
            addr.MacAddress = address.MacAddress.GetAddressBytes();

            try
            {
                // checkForOpenConnection is passed straight through to the interface; this method
                // adds no handling of its own for it.
                ellalinCanInterface.Connect(addr, checkForOpenConnection);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "Connect";
                // Wrapping means callers catch one exception type; the function name goes into the
                // message so failures from different calls can be told apart.
                throw NewEllalinCanOpenException(func, ex);
            }

            // A connection to the bridge has been established (or was already established) so now we can register for events
            if (ellalinCanInterface.IsConnected)
            {
                // If enabling API events fails, the exception leaves here before RegisterEvents
                // runs, so no managed callbacks are installed for this connection.
                try
                {
                    ellalinCanInterface.RegisterApiEvents(true);
                }
                catch (EllalinCanInteropException ex)
                {
                    string func = "Connect";
                    throw NewEllalinCanOpenException(func, ex);
                }

                // Installs the delegates that route native PDO and emergency notifications into
                // OnPdoReceived and the emergency handlers. Without this step PdoReceived,
                // CanEmcyReceived and EllalinCanEmcyReceived are never raised.
                RegisterEvents(true);
            }
        }

        /// <summary>
        /// Enumerates the EllalinCAN bridges throughout the
        /// LAN which respond with id information.
        /// </summary>
        /// <param name="bridges">array of addresses to be filled with the found bridges</param>
        /// <returns>number of bridges found</returns>
        /// <exception cref="EllalinCanOpenException"/>
        public int EnumerateBridges(BridgeAddress[] bridges)
        {
            int foundBridges;
            // The interop array has the same length as the caller's array, so index i in both
            // refers to the same bridge when the results are copied back.
            EllalinCanBridgeAddress[] bridgeAddress = new EllalinCanBridgeAddress[bridges.Length];

            try
            {
                ellalinCanInterface.EnumerateBridges(bridgeAddress, out foundBridges);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "EnumerateBridges";
                throw NewEllalinCanOpenException(func, ex);
            }

            // Only the first foundBridges entries of bridges are written; later entries keep
            // whatever they held before. For example, with a 10-slot array and 3 replies, slots 0
            // to 2 are overwritten and slots 3 to 9 are left untouched.
            for (int i = 0; i < foundBridges; i++)
            {
                // Construct the BridgeIPAddress and BridgeMacAddress types
                // out of byte arrays given from EnumerateBridges
                BridgeIPAddress ip = new BridgeIPAddress(bridgeAddress[i].IPAddress);
                BridgeMacAddress mac = new BridgeMacAddress(bridgeAddress[i].MacAddress);
                // Each result pairs the IP and MAC that came back together in the same interop
                // entry.
                bridges[i] = new BridgeAddress(ip, mac);
            }

            // The count, not bridges.Length, tells the caller how many entries of the array are
            // valid.
            return foundBridges;
        }

        /// <summary>
        /// Enumerates the EllalinCAN bridges throughout the
        /// LAN which respond with Id Information.  This version of 
        /// EnumerateBridges is a helper function which makes use of 
        /// the overloaded version of EnumerateBridges that uses the 
        /// array parameter (up to 512 bridges).
        /// </summary>
        /// <returns>collection of bridge addresses</returns>
        /// <exception cref="EllalinCanOpenException"/>
        public BridgeAddressCollection EnumerateBridges()
        {
            // Fixed 512-slot scratch array; only the filled prefix is copied into the collection,
            // so it holds exactly the bridges found and is empty when none reply.
            BridgeAddress[] bridges = new BridgeAddress[512];
            int foundBridges = EnumerateBridges(bridges);

            BridgeAddressCollection bridgeList = new BridgeAddressCollection();
            for (int i = 0; i < foundBridges; i++)
            {
                bridgeList.Add(bridges[i]);
            }

            return bridgeList;
        }

        /// <summary>
        /// This call should not be used unless the Baud Rate and/or the
        /// EllalinCAN bridge 7-bit address need to be changed.
        /// </summary>
        /// <param name="nodeId">configured node id of the bridge</param>
        /// <param name="baudRate">configured baud rate for the bridge</param>
        /// <exception cref="EllalinCanOpenException"/>
        public void SetBridgeConfiguration(byte nodeId, int baudRate)
        {
            try
            {
                // nodeId is the bridge's own 7-bit address and baudRate its bus rate; both are
                // passed unchanged, and no range check is made here.
                ellalinCanInterface.SetBridgeConfiguration(nodeId, baudRate);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "SetBridgeConfiguration";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// This call retrieves the bridge's 7-bit address and bridge's
        /// current Baud Rate.
        /// </summary>
        /// <param name="nodeId">configured node id of the bridge</param>
        /// <param name="baudRate">configured baud rate for the bridge</param>
        /// <exception cref="EllalinCanOpenException"/>
        public void GetBridgeConfiguration(out byte nodeId, out int baudRate)
        {
            try
            {
                // The out values are assigned by the interface; when it throws, this method leaves
                // through the rethrown exception, so a caller never reads values from a failed
                // call.
                ellalinCanInterface.GetBridgeConfiguration(out nodeId, out baudRate);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "GetBridgeConfiguration";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// This call retrieves the current Firmware version of the
        /// connected bridge controller.  The major and minor
        /// versions are returned in a single byte each.
        /// </summary>
        public void GetFirmwareVersion(out byte major, out byte minor)
        {
            try
            {
                // Major and minor versions come back as separate bytes, one each, and are passed
                // through unchanged.
                ellalinCanInterface.GetFirmwareVersion(out major, out minor);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "GetFirmwareVersion";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// This function sets the tcp receiving timeout period.
        /// The timeout is in milliseconds supplied in the parameter.
        /// </summary>
        /// <param name="timeout">tcp receive timout in milliseconds</param>
        /// <exception cref="EllalinCanOpenException"/>
        public void SetTcpTimeout(int timeout)
        {
            try
            {
                // The timeout in milliseconds is passed unchanged; zero or negative values are not
                // checked here.
                ellalinCanInterface.SetTcpTimeout(timeout);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "SetTcpTimeout";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// This function changes the IP Address of the EllalinCAN bridge
        /// identified by the Mac Address of the given address.
        /// </summary>
        /// <param name="address">BridgeAddress</param>
        /// <exception cref="EllalinCanOpenException"/>
        public void SetIPAddress(BridgeAddress address)
        {
            // The MAC picks which bridge to change and the IP is the new address to give it, so
            // both must be set in the BridgeAddress.
            EllalinCanBridgeAddress addr = new EllalinCanBridgeAddress();
            addr.IPAddress = address.IPAddress.GetAddressBytes();
            addr.MacAddress = address.MacAddress.GetAddressBytes();

            try
            {
                ellalinCanInterface.SetIPAddress(addr);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "SetIPAddress";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// This functions returns the latest bridge error code.
        /// </summary>
        /// <returns></returns>
        public BridgeErrorCode GetLastBridgeError()
        {
            // The raw code from the interface is cast straight to BridgeErrorCode; a code with no
            // matching member comes back as an unnamed enum value holding that number.
            return (BridgeErrorCode)ellalinCanInterface.GetLastBridgeError();
        }

        /// <summary>
        /// This call allows you to query the Last Reset Received message from
        /// the bridge.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="EllalinCanOpenException"/>
        public BridgeResetTypes GetLastBridgeResetTypes()
        {
            try
            {
                // Cast to BridgeResetTypes the same way, so a reset code with no named member
                // passes through as its number.
                return (BridgeResetTypes)ellalinCanInterface.GetLastBridgeResetCode();
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "GetLastBridgeResetTypes";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// The ResetBridge method allows for the user to Reset the protocol stack on
        /// the EllalinCAN bridge.
        /// </summary>
        /// <exception cref="EllalinCanOpenException"/>
        public void ResetBridge()
        {
            try
            {
                // Resets the protocol stack on the connected bridge; it does not disconnect and
                // leaves the registered handlers in place.
                ellalinCanInterface.ResetBridge();
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "ResetBridge";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// This event registration specifies a particular COB-ID (DS301
        /// communication object id) as well as an event delegate.
        /// A node may send different types of PDOs in order to transmit
        /// object dictionary information.  As an example, all PDOs for a
        /// particular node typically increment sequentially from the base
        /// node id number such as: (0x180, 0x200, 0x280, 0x300).  As an
        /// example you might configure each node to send various information
        /// on their respective Tpdo1.
        /// </summary>
        /// <param name="cobId">communication object id</param>
        /// <param name="callback">pdo event to be registered for specified cob id</param>
        /// <example>
        /// void NodeInterface_Node1PdoReceived(object sender, PdoReceivedEventArgs e)
	    /// {
        /// }
        /// <code>
        /// EllalinCanBridge.Instance.RegisterPdoEvent(new CobId(0x180), new EventHandler(NodeInterface_Node1PdoReceived));
        /// </code>
        /// <see cref="EllalinCanBridge.UnregisterPdoEvent"/>
        /// </example>
        public void RegisterPdoEvent(CobId cobId, EventHandler<PdoReceivedEventArgs> callback)
        {
            // A Pdo is built from the COB-ID only so it can serve as the key into pdoEventSet;
            // UnregisterPdoEvent builds its key the same way, so both calls should pass the same
            // COB-ID value.
            Pdo pdo = new Pdo(cobId);
            pdoEventSet.AddHandler(pdo, callback);
        }

        /// <summary>
        /// This event registration specifies a particular COB-ID (DS301
        /// communication object id) as well as an event delegate.
        /// A node may send different types of PDOs in order to transmit
        /// object dictionary information.  As an example, all PDOs for a
        /// particular node typically increment sequentially from the base
        /// node id number such as: (0x180, 0x200, 0x280, 0x300).  As an
        /// example you might configure each node to send various information
        /// on their respective Tpdo1.
        /// </summary>
        /// <param name="cobId">communication object id</param>
        /// <param name="callback">pdo event to be removed for specified cob id</param>
        /// <example>
        /// <code>
        /// EllalinCanBridge.Instance.UnregisterPdoEvent(new CobId(0x180), new EventHandler(NodeInterface_Node1PdoReceived));
        /// </code>
        /// <see cref="EllalinCanBridge.RegisterPdoEvent"/>
        /// </example>
        public void UnregisterPdoEvent(CobId cobId, EventHandler<PdoReceivedEventArgs> callback)
        {
            Pdo pdo = new Pdo(cobId);
            // Removal goes through a fresh Pdo built from cobId, the same way RegisterPdoEvent
            // built its key.
            pdoEventSet.RemoveHandler(pdo, callback);
        }

        /// <summary>
        /// This call is used for allocating memory to the PdoReceivedEvent queue.
        /// </summary>
        /// <param name="bufferSize">sets the outstanding number of pdos maintained in memory</param>
        public void SetPdoBufferSize(int bufferSize)
        {
            // The size is passed to the interface unchanged; it has no effect on the handler sets
            // or events in this class.
            ellalinCanInterface.SetPdoBufferSize(bufferSize);
        }

        /// <summary>
        /// This event is fired when a PDO is received on a specified CAN TRx.
        /// These events are queued internally in the EllalinCanBridge class. But 
        /// they are NOT queued in the EllalinCanOpen DLL.  In the event that you
        ///'re processing the pdos at a rate that is slower than they are coming
        /// in, you will need to be concerned with overflowing the pdo queue which
        /// is handled within the DLL.  Continue to monitor this event during a
        /// poor link quality or low baud transmission for error handling consistency.
        /// </summary>
        /// <param name="e">Contains PDO (CobId and Data).</param>
        protected virtual void OnPdoReceived(PdoReceivedEventArgs e)
        {
            // Keyed handlers run before the blanket event. An exception from either is caught and
            // logged, so a failing handler stops the handlers after it for this PDO, but the
            // exception never travels back into the native callback.
            try
            {
                // try callback deletates registered at specific node cob id
                pdoEventSet.Invoke(e.Pdo, this, e);

                // try blanket callback delegates
                if (PdoReceived != null) PdoReceived(this, e);
            }
            catch (Exception ex)
            {
                // ExceptionFormatter supplies the detail text written to the log.
                log.ErrorFormat("Unhandled exception generated on pdo processing thread.\r\n{0}",
                    ExceptionFormatter.FormatDescription(ex));
            }
        }

        /// <summary>
        /// This event is fired when the bridge receives an EMCY (Emergency).
        /// </summary>
        /// <param name="e">Contains EMCY information about event.</param>
        protected virtual void OnEllalinCanEmcyReceived(EllalinCanEmcyReceivedEventArgs e)
        {
            try
            {
                // Every bridge emergency reaches this event, including ones that carry a bridge
                // error; exceptions from subscribers are logged rather than rethrown.
                if (EllalinCanEmcyReceived != null) EllalinCanEmcyReceived(this, e);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unhandled exception generated on ellalin can emergency processing thread.\r\n{0}",
                    ExceptionFormatter.FormatDescription(ex));
            }
        }

        /// <summary>
        /// This event is fired when a node in the CAN network receives an Emergency.
        /// </summary>
        /// <param name="e">Contains EMCY information about event.</param>
        protected virtual void OnCanEmcyReceived(CanEmcyReceivedEventArgs e)
        {
            try
            {
                // Handlers registered for the emergency's node id run first, then the blanket
                // CanEmcyReceived event; an exception in the first stops the second.
                canEmcyEventSet.Invoke(e.Emergency.NodeId, this, e);

                if (CanEmcyReceived != null) CanEmcyReceived(this, e);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unhandled exception generated on can emergency processing thread.\r\n{0}",
                    ExceptionFormatter.FormatDescription(ex));
            }
        }

        /// <summary>
        /// Creates a new EllalinCanOpenException given a specified function call
        /// and interop exception.
        /// </summary>
        /// <param name="function">function called that raised the exception</param>
        /// <param name="e">EllalinCanInteropException exception raised</param>
        /// <returns></returns>
        private static EllalinCanOpenException NewEllalinCanOpenException(string function, EllalinCanInteropException e)
        {
            // ErrorCode is cast to ApiReturnValue so the enum name appears in the message; for
            // example, a failed SetTcpTimeout yields "SetTcpTimeout, EllalinCanOpen API [name]
            // error" with the member name in the brackets.
            ApiReturnValue retVal = (ApiReturnValue)e.ErrorCode;
            string errorMsg = string.Format("{0}, EllalinCanOpen API [{1}] error", function, retVal);
            // The interop exception is kept as the inner exception, so its original stack and code
            // remain available to the caller.
            return new EllalinCanOpenException(errorMsg, retVal, e);
        }

        /// <summary>
        /// Drops every subscriber: both keyed sets and each delegate on the three events.
        /// Disconnect calls this, so handlers must be registered again after a reconnect.
        /// </summary>
        private void ClearEvents()
        {
            canEmcyEventSet.Clear();
            pdoEventSet.Clear();

            // Each delegate in the invocation list is removed one at a time; removing inside the
            // loop works because GetInvocationList returns a separate array, and after the loop
            // the event holds no handlers.
            if( EllalinCanEmcyReceived != null)
            {
                Delegate[] dlgs = EllalinCanEmcyReceived.GetInvocationList();
                foreach (var dlg in dlgs)
                {
                    EventHandler<EllalinCanEmcyReceivedEventArgs> handler =
                        (EventHandler<EllalinCanEmcyReceivedEventArgs>)dlg;
                    EllalinCanEmcyReceived -= handler;
                }
            }

            if (CanEmcyReceived != null)
            {
                Delegate[] dlgs = CanEmcyReceived.GetInvocationList();
                foreach (var dlg in dlgs)
                {
                    EventHandler<CanEmcyReceivedEventArgs> handler =
                        (EventHandler<CanEmcyReceivedEventArgs>)dlg;
                    CanEmcyReceived -= handler;
                }
            }


            if( PdoReceived != null)
            {
                Delegate[] dlgs = PdoReceived.GetInvocationList();
                foreach (var dlg in dlgs)
                {
                    EventHandler<PdoReceivedEventArgs> handler = 
                        (EventHandler<PdoReceivedEventArgs>)dlg;
                    PdoReceived -= handler;
                }
            }
        }

        /// <summary>
        /// true installs the managed callbacks; false passes null for both, so the interface has no
        /// callbacks to invoke.
        /// </summary>
        private void RegisterEvents(bool registerEvents)
        {
            if (registerEvents)
            {
                // create delegates
                EllalinCanInterface.PdoReceivedCallback pdoHandler = 
                    new EllalinCanInterface.PdoReceivedCallback(ReceivePdoEventHandler);

                EllalinCanInterface.EmergencyReceivedCallback emcyHandler = 
                    new EllalinCanInterface.EmergencyReceivedCallback(ReceiveEmcyEventHandler);

                // register events
                ellalinCanInterface.RegisterEvents(pdoHandler, emcyHandler);
            }
            else
            {
                ellalinCanInterface.RegisterEvents(null, null);
            }
        }

        /// <summary>
        /// Entry point for PDOs from the interface; a null PDO is ignored. The interop COB-ID and
        /// data are carried into a managed Pdo, which is then raised through OnPdoReceived.
        /// </summary>
        private void ReceivePdoEventHandler(EllalinCanPdo mnPdo)
        {
            if (mnPdo != null)
            {
                Pdo pdo = new Pdo(mnPdo.CobId);
                pdo.Data = mnPdo.Data;

                // The hex string is built only when debug logging is on, since this path runs for
                // every received PDO.
                if(log.IsDebugEnabled)
                {
                    string msg = string.Format("[ReceivePdoEventHandler] {0}", pdo.ToString("X"));
                    log.Debug(msg);
                }

                PdoReceivedEventArgs pdoEventArgs = new PdoReceivedEventArgs(pdo);
                OnPdoReceived(pdoEventArgs);
            }
        }

        /// <summary>
        /// Turns one native emergency into two views: the bridge-level EllalinCanEmergency, always
        /// raised through OnEllalinCanEmcyReceived, and the node-level CanEmergencyMsg, raised
        /// through OnCanEmcyReceived only when no bridge error is present.
        /// </summary>
        private void ReceiveEmcyEventHandler(Ellalin.Metrology.Can.EllalinCan.Interop.EllalinCanEmergency emcy)
        {
            // The error code is cast to ushort for the node emergency message; error register,
            // manufacturer field and node id pass through as given.
            CanEmergencyMsg canEmcyMsg = new CanEmergencyMsg(
                (ushort)emcy.ErrorCode, emcy.ErrorRegister, 
                emcy.ManufacturerErrorField, emcy.NodeId);

            // Error type and bridge error are cast to their managed enums, and the node message
            // built above is nested inside.
            EllalinCanEmergency ellalinCanEmcy = new EllalinCanEmergency(
                (BridgeErrorEventType)emcy.ErrorType, 
                (BridgeErrorCode)emcy.BridgeError, 
                canEmcyMsg);

            EllalinCanEmcyReceivedEventArgs ellalinCanEmcyReceivedEventArgs = new EllalinCanEmcyReceivedEventArgs(ellalinCanEmcy);
            OnEllalinCanEmcyReceived(ellalinCanEmcyReceivedEventArgs);

            // Only emergencies with no bridge error go on to the node-level handlers; those
            // carrying a bridge error are seen by EllalinCanEmcyReceived alone.
            if (ellalinCanEmcy.BridgeError == BridgeErrorCode.None)
            {
                CanEmcyReceivedEventArgs canEmcyReceivedEventArgs = new CanEmcyReceivedEventArgs(ellalinCanEmcy.EmcyMsg);
                OnCanEmcyReceived(canEmcyReceivedEventArgs);
            }
        }

        #endregion Methods


        #region Properties

        /// <summary>
        /// Static singleton instance property for the EllalinCanBridge class.
        /// </summary>
        public static EllalinCanBridge Instance
        {
            // Always returns the same object, created by the static field initializer; the
            // constructor is private, so no other instance can be made from outside.
            get { return instance; }
        }

        /// <summary>
        /// Property used to get or set the name of or the path to the EllalinCanOpen.dll
        /// </summary>
	    public string EllalinCanOpenDll
	    {
		    get { return ellalinCanOpenDll; }
		    set { ellalinCanOpenDll = value; }
	    }

        /// <summary>
        /// This function loads the EllalinCanOpen.dll and built-in API function calls.
        /// </summary>
        public void Initialize()
        {
            // The name is pushed into the interface just before Load, so EllalinCanOpenDll must be
            // set before Initialize for a different name or path to take effect.
            ellalinCanInterface.DllName = ellalinCanOpenDll;
            ellalinCanInterface.Load();
            // Reached only when Load returns; if Load throws, the flag is left as it was.
            isInitialized = true;
        }

        /// <summary>
        /// This function checks to make sure the EllalinCanOpenLib is loaded.
        /// </summary>
        public bool IsInitialized
        {
            get { return isInitialized; }
        }

        /// <summary>
        /// The Connect method allows for the user to connect
        /// to a EllalinCan bridge at a specified IP and Mac address.
        /// </summary>
        /// <param name="address">Ip and Mac address string format YOU CAN QUERY MAC
        /// ADDRESS BY OPENING A COMMANDLINE WINDOW AND TYPING:  arp -a [some.known.ip.address]
        /// Ip Address Format: xxx.xxx.xxx.xxx+60000
        /// Mac Address Format: xxx:xxx:xxx</param>
        public void Connect(string address)
        {
            // Delegates with checkForOpenConnection set to false.
            Connect(address, false);
        }

        /// <summary>
        /// The Connect method allows for the user to connect
        /// to a EllalinCan bridge at a specified IP and Mac address.
        /// </summary>
        /// <param name="address">Ip and Mac address string format YOU CAN QUERY MAC
        /// ADDRESS BY OPENING A COMMANDLINE WINDOW AND TYPING:  arp -a [some.known.ip.address]
        /// Ip Address Format: xxx.xxx.xxx.xxx+60000
        /// Mac Address Format: xxx:xxx:xxx</param>
        /// <param name="checkForOpenConnection">flag whether to check for open connection first</param>
        public void Connect(string address, bool checkForOpenConnection)
        {
            // Parse turns the text form into a BridgeAddress; a parse failure comes from Parse
            // itself and is not wrapped the way interop failures are in Connect.
            BridgeAddress bridge = BridgeAddress.Parse(address);
            Connect(bridge, checkForOpenConnection);
        }

        /// <summary>
        /// Disconnects from the EllalinCan bridge.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // Disabling API events is best effort: an interop failure is swallowed so the
                // remaining teardown steps still run.
                ellalinCanInterface.RegisterApiEvents(false);
            }
            catch (EllalinCanInteropException) { }

            // Callbacks are detached before the interface disconnects, so the interface has none
            // to call while the connection closes.
            RegisterEvents(false);

            ellalinCanInterface.Disconnect();

            // Subscribers are dropped last; after Disconnect, any caller that wants events must
            // register again.
            ClearEvents();
        }

        /// <summary>
        /// This property flag returns whether the bridge is connected.
        /// </summary>
        public bool IsConnected
        {
            get { return ellalinCanInterface.IsConnected; }
        }

        #endregion Properties


        #region ICanInterface


        /// <summary>
        /// EnumberateBridges - Enumerates the EllalinCAN bridges throughout the LAN
        /// which respond with ID information.
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<string> ICanInterface.EnumerateBridges()
        {
            // The interface version returns the same bridges as text, using each BridgeAddress's
            // ToString, in the order they were found.
            BridgeAddressCollection list = this.EnumerateBridges();
            List<string> addresses = new List<string>();
            foreach (BridgeAddress address in list)
            {
                addresses.Add(address.ToString());
            }
            return new ReadOnlyCollection<string>(addresses);
        }

        /// <summary>
        /// This call scans the network for nodeIds which respond.
        /// </summary>
        /// <exception cref="EllalinCanOpenException"/>
        public NodeSearchResult[] EnumerateNodes()
        {
            byte[] nodeIds;
            try
            {
                // Interop failures are wrapped; the result array then has one entry per returned
                // byte, each cast to NodeSearchResult, and is empty when no node responds.
                nodeIds = ellalinCanInterface.EnumerateNodes();
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "EnumerateNodes";
                throw NewEllalinCanOpenException(func, ex);
            }

            NodeSearchResult[] result = new NodeSearchResult[nodeIds.Length];
            for (int i = 0; i < nodeIds.Length; i++)
            {
                result[i] = (NodeSearchResult)nodeIds[i];
            }

            return result;
        }

        /// <summary>
        /// This blocking call waits a configured timeout for a specified node to respond
        /// with a successful CAN Boot Up message.  How to configure the timeout for what length of time you wait
        /// for a response stream use the SetTcpTimeout(duration);
        /// <see cref="SetTcpTimeout"/>
        /// </summary>
        /// <param name="nodeId">unique can node id (<= 127)</param>
        /// <exception cref="EllalinCanOpenException"/>
        public NodeSearchResult FindNode(byte nodeId)
        {
            try
            {
                // The raw search result is cast to NodeSearchResult without a check for values
                // outside its members.
                return (NodeSearchResult)ellalinCanInterface.FindNode(nodeId);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "FindNode";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// Querys the specified node identified by nodeId for its NMT state
        /// </summary>
        /// <param name="nodeId">unique can node id (<= 127)</param>
        /// <exception cref="EllalinCanOpenException"/>
        public NodeState GetNodeState(byte nodeId)
        {
            try
            {
                // The raw state is cast to NodeState, so a value with no named member passes
                // through as its number.
                return (NodeState)ellalinCanInterface.GetNodeState(nodeId);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "GetNodeState";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// Sets the specified node identified by nodeId to a given NmtState
        /// </summary>
        /// <param name="nodeId">unique can node id (<= 127)</param>
        /// <param name="state">NmtState (Operational, PreOperational, Stopped)</param>
        /// <exception cref="EllalinCanOpenException"/>
        public void SetNodeState(int nodeId, NmtCommand state)
        {
            try
            {
                // NmtCommand is passed as its integer value; nodeId is an int here while the other
                // node calls take a byte, and no range check is made.
                ellalinCanInterface.SetNodeState(nodeId, (int)state);
            }
            catch (EllalinCanInteropException ex)
            {
                string func = "SetNodeState";
                throw NewEllalinCanOpenException(func, ex);
            }
        }

        /// <summary>
        /// This call reads waiting PDO from the EllalinCAN API's receiving queue
        /// </summary>
        /// <returns>Received Pdo (with cobId and Data)</returns>
        public Pdo GetPdo()
        {
            // Returns null when the interface hands back nothing; otherwise a new Pdo sized from
            // the interop size and carrying its data.
            EllalinCanPdo pdo = ellalinCanInterface.GetPdo();
            return (pdo == null) ? null : new Pdo(pdo.CobId, pdo.Size) { Data = pdo.Data };
        }

        /// <summary>
        /// Generates a PDO RTR Request (remote transmission request)
        /// The directed transmit node will send a PDO back that you retrieve with a subsequent call to GetPdo()
        /// </summary>
        /// <param name="pdo">Pdo to be requested</param>
        public void RequestPdo(Pdo pdo)
        {
            // The Pdo fields are moved into the interop structure; only the request goes out here,
            // and the reply is read later with GetPdo.
            EllalinCanPdo ellalinCanPdo = new EllalinCanPdo();
            ellalinCanPdo.CobId = pdo.CobId.Id;
            ellalinCanPdo.Data = pdo.Data;
            ellalinCanPdo.Size = pdo.Size;
            ellalinCanInterface.RequestPdo(ellalinCanPdo);
        }

        /// <summary>
        /// This call sends a single pdo out to the registered node which expects to receive this cob.
        /// Refer to DS301 specification for more information about pdo transmission synchronization.
        /// </summary>
        /// <param name="pdo">Pdo to transmit</param>
        /// <exception cref="EllalinCanOpenException"/>
        public void TransmitPdo(Pdo pdo)
        {
            // lock(this) serializes transmits with SdoRead and SdoWrite, which take the same lock,
            // so only one of these exchanges uses the interface at a time.
            lock (this)
            {
                try
                {
                    if( log.IsDebugEnabled )
                    {
                        log.Debug("[TransmitPdo] " + pdo.ToString("X"));
                    }

                    EllalinCanPdo ellalinCanPdo = new EllalinCanPdo();
                    ellalinCanPdo.CobId = pdo.CobId.Id;
                    ellalinCanPdo.Data = pdo.Data;
                    ellalinCanPdo.Size = pdo.Size;
                    ellalinCanInterface.TransmitPdo(ellalinCanPdo);
                }
                catch (EllalinCanInteropException ex)
                {
                    // The message is the interop message itself rather than one built by
                    // NewEllalinCanOpenException; the return code is still carried as
                    // ApiReturnValue.
                    throw new EllalinCanOpenException(ex.Message, (ApiReturnValue)ex.ErrorCode, ex);
                }
            }
        }

        /// <summary>
        /// This call register a particular PDO with the EllalinCAN
        /// bridge's automatic Rtr reply.
        /// </summary>
        /// <param name="pdo">Pdo to register</param>
        /// <exception cref="EllalinCanOpenException"/>
        public void RegisterPdo(Pdo pdo)
        {
            // COB-ID, data and size are all carried into the interop structure before registering
            // the PDO for the bridge's automatic RTR reply.
            EllalinCanPdo ellalinCanPdo = new EllalinCanPdo();
            ellalinCanPdo.CobId = pdo.CobId.Id;
            ellalinCanPdo.Data = pdo.Data;
            ellalinCanPdo.Size = pdo.Size;

            try
            {
                ellalinCanInterface.RegisterPdo(ellalinCanPdo);
            }
            catch (EllalinCanInteropException ex)
            {
                throw NewEllalinCanOpenException("RegisterPdo", ex);
            }
        }

        /// <summary>
        /// This event registration specifies a particular Pdo, which registers
        /// the NodeId and CobId.
        /// To monitor a PDO without registering the PDO with this EllalinCAN Bridge
        /// on an RTR basis, simply register for the event.  Refer to the DS301
        /// spec for more information about PDO event triggers.
        /// </summary>
        /// <param name="pdo">pdo identifying the communication object id</param>
        /// <param name="callback">pdo event to be registered for the specified cob id</param>
        /// <example>
        /// void NodeInterface_Node1PdoReceived(object sender, PdoReceivedEventArgs e)
        /// {
        /// }
        /// <code>
        /// EllalinCanBridge.Instance.RegisterPdoEvent(new CobId(0x180), new EventHandler(NodeInterface_Node1PdoReceived));
        /// </code>
        /// <see cref="EllalinCanBridge.UnregisterPdoEvent"/>
        /// </example>
        public void RegisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback)
        {
            // Uses the caller's Pdo directly as the key, where the CobId overload builds its own
            // Pdo from the COB-ID.
            pdoEventSet.AddHandler(pdo, callback);
        }

        /// <summary>
        /// This event registration specifies a particular COB-ID (DS301
        /// communication object id) as well as an event delegate.
        /// A node may send different types of PDOs in order to transmit
        /// object dictionary information.  As an example, all PDOs for a
        /// particular node typically increment sequentially from the base
        /// node id number such as: (0x180, 0x200, 0x280, 0x300).  As an
        /// example you might configure each node to send various information
        /// on their respective Tpdo1.
        /// </summary>
        /// <param name="pdo">pdo identifying the communication object id</param>
        /// <param name="callback">pdo event to be removed for the specified cob id</param>
        /// <example>
        /// <code>
        /// EllalinCanBridge.Instance.UnregisterPdoEvent(new CobId(0x180), new EventHandler(NodeInterface_Node1PdoReceived));
        /// </code>
        /// <see cref="EllalinCanBridge.RegisterPdoEvent"/>
        /// </example>
        public void UnregisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback)
        {
            pdoEventSet.RemoveHandler(pdo, callback);
        }

        /// <summary>
        /// Unregisters any and all previously registered node/cobid combinations.
        /// </summary>
        /// <exception cref="EllalinCanOpenException"/>
        public void UnregisterPdos()
        {
            // Clears registrations held by the interface; the handler sets in this class are not
            // touched, so PDO event handlers stay subscribed.
            ellalinCanInterface.UnregisterPdos();
        }

        /// <summary>
        /// This call performs SDO request exchanges with a particular node id:
        /// BlockingWrite, BlockingRead, AsyncWrite, AsyncRead are all possible
        /// Sdo sub-commands that refer to the Sdo commands defined in the DS301
        /// spec for sdo download/upload exchanges.
        /// </summary>
        /// <param name="sdo">Sdo with initialized values</param>
        /// <exception cref="EllalinCanOpenException"/>
        /// <exception cref="EllalinCanOpenSdoException"/>
        public void SdoRead(Sdo sdo)
        {
            // Held for the whole exchange, so a concurrent TransmitPdo or SdoWrite waits until
            // this read finishes.
            lock (this)
            {
                EllalinCanSdo ellalinCanSdo;
                try
                {
                    ellalinCanSdo = new EllalinCanSdo();
                    ellalinCanSdo.Index = sdo.Index;
                    ellalinCanSdo.SubIndex = sdo.SubIndex;
                    ellalinCanSdo.BufferSize = sdo.BufferSize;
                    // Data and BufferSize come from the caller's Sdo, together with index,
                    // subindex and node id, so the caller must fill them before calling.
                    ellalinCanSdo.Data = sdo.Data;
                    ellalinCanSdo.NodeId = sdo.NodeId;
                    ellalinCanInterface.SdoRead(ellalinCanSdo);
                    // Read results flow back through the interop object: its Data is written back
                    // to sdo, and its Result becomes sdo.Result with the size and abort code.
                    sdo.Data = ellalinCanSdo.Data;
                    Ellalin.Metrology.Can.DS301.SdoResult result = new Ellalin.Metrology.Can.DS301.SdoResult(
                        ellalinCanSdo.Result.Size,
                        (Ellalin.Metrology.Can.DS301.SdoAbortCode)ellalinCanSdo.Result.AbortCode);
                    sdo.Result = result;
                }
                catch (EllalinCanInteropException ex)
                {
                    // Transport and API failures become EllalinCanOpenException with the interop
                    // message and return code.
                    throw new EllalinCanOpenException(ex.Message, (ApiReturnValue)ex.ErrorCode, ex);
                }
                catch (EllalinCanInteropSdoException ex)
                {
                    // SDO failures become EllalinCanOpenSdoException, whose result adds a result
                    // code to size and abort code; sdo.Result is not set on this path.
                    EllalinSdoResult result = new EllalinSdoResult(
                        ex.Result.Size,
                        (EllalinSdoResultCode)ex.Result.ResultCode,
                        (Ellalin.Metrology.Can.DS301.SdoAbortCode)ex.Result.AbortCode);

                    throw new EllalinCanOpenSdoException(ex.Message, result, ex);
                }
            }
        }

        /// <summary>
        /// This call performs SDO request exchanges with a particular node id:
        /// BlockingWrite, BlockingRead, AsyncWrite, AsyncRead are all possible
        /// Sdo sub-commands that refer to the Sdo commands defined in the DS301
        /// spec for sdo download/upload exchanges.
        /// </summary>
        /// <param name="sdo">Sdo with initialized values</param>
        /// <exception cref="EllalinCanOpenException"/>
        /// <exception cref="EllalinCanOpenSdoException"/>
        public void SdoWrite(Sdo sdo)
        {
            lock (this)
            {
                EllalinCanSdo ellalinCanSdo;
                try
                {
                    ellalinCanSdo = new EllalinCanSdo();
                    ellalinCanSdo.Index = sdo.Index;
                    ellalinCanSdo.SubIndex = sdo.SubIndex;
                    ellalinCanSdo.BufferSize = sdo.BufferSize;
                    ellalinCanSdo.Data = sdo.Data;
                    ellalinCanSdo.NodeId = sdo.NodeId;
                    // A write sends sdo.Data and, unlike SdoRead, does not copy Data back
                    // afterwards; only Result is updated from the interop object.
                    ellalinCanInterface.SdoWrite(ellalinCanSdo);
                    Ellalin.Metrology.Can.DS301.SdoResult result = new Ellalin.Metrology.Can.DS301.SdoResult(
                        ellalinCanSdo.Result.Size, 
                        (Ellalin.Metrology.Can.DS301.SdoAbortCode)ellalinCanSdo.Result.AbortCode);
                    sdo.Result = result;
                }
                catch (EllalinCanInteropException ex)
                {
                    throw new EllalinCanOpenException(ex.Message, (ApiReturnValue)ex.ErrorCode, ex);
                }
                catch (EllalinCanInteropSdoException ex)
                {
                    EllalinSdoResult result = new EllalinSdoResult(
                        ex.Result.Size, 
                        (EllalinSdoResultCode)ex.Result.ResultCode, 
                        (Ellalin.Metrology.Can.DS301.SdoAbortCode)ex.Result.AbortCode);

                    throw new EllalinCanOpenSdoException(ex.Message, result, ex);
                }
            }
        }

        /// <summary>
        /// This event registration specifies a particular nodeId.  This method
        /// allows the calling owner to be notified of node emergencies.
        /// </summary>
        /// <param name="nodeId">unique can nodeId to receive emergency notifications</param>
        public void RegisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback )
        {
            // Node-level handlers keyed by node id; they fire only for emergencies without a
            // bridge error, as decided in ReceiveEmcyEventHandler.
            canEmcyEventSet.AddHandler(nodeId, callback);
        }

        /// <summary>
        /// This event unregistration specifies a particular nodeId.  This method
        /// allows the calling owner to not receive further node emergency notifications.
        /// </summary>
        /// <param name="nodeId">unique can nodeId to receive emergency notifications</param>
        public void UnregisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback)
        {
            // Removes the handler registered under this node id; other nodes' handlers and the
            // blanket event are unaffected.
            canEmcyEventSet.RemoveHandler(nodeId, callback);
        }

        /// <summary>
        /// This event is fired when a any PDO is received on a specified CAN TRx.
        /// To monitor a pdo on a *node basis* only (ok to double queue for monitoring) 
        /// use the individual PdoReceived event handlers.
        /// 
        /// These events are queued internally in the EllalinCanBridge class. But 
        /// they are NOT queued in the EllalinCanOpen DLL.  In the event that you're
        /// processing the pdos at a rate that is slower than they are coming in, 
        /// you will need to be concerned with overflowing the pdo queue which is
        /// handled within the DLL.  Continue to monitor this event during a poor 
        /// link quality or low baud transmission for error handling consistency.
        /// </summary>
        public event EventHandler<PdoReceivedEventArgs> PdoReceived;

        /// <summary>
        ///  This event is fired when any node on the network receives an EMCY (Emergency).
        ///  
        ///  These events are queued internally in the EllalinCanBridge class. But 
        ///  they are NOT queued in the EllalinCanOpen DLL.  In the event that you're
        ///  processing the pdos at a rate that is slower than they are coming in, 
        ///  you will need to be concerned with overflowing the pdo queue which is
        ///  handled within the DLL.  Continue to monitor this event during a poor 
        ///  link quality or low baud transmission for error handling consistency.
        /// </summary>
        public event EventHandler<CanEmcyReceivedEventArgs> CanEmcyReceived;

        #endregion ICanInterface


        #region IDisposable Members

        /// <summary>
        /// The protected Dispose method takes care of releasing managed resources such as
        /// the registered event handlers and the can interface.
        /// </summary>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            // isDisposed is checked under syncRoot, so the cleanup runs once across Dispose and
            // the finalizer.
            lock (syncRoot)
            {
                if (!this.isDisposed)
                {
                    // Managed objects are released only on the Dispose path; from the finalizer
                    // they may already have been finalized, so nothing is touched there.
                    if (disposeManagedResources)
                    {
                        // Handler sets are released before the interface; Disconnect is not part
                        // of this sequence.
                        pdoEventSet.Dispose();
                        canEmcyEventSet.Dispose();
                        ellalinCanInterface.Dispose();
                    }

                    this.isDisposed = true;
                }
            }
        }

        /// <summary>
        /// The Dispose method calls the protected Dispose method with a true value to
        /// indicate that all managed resources should be disposed, it also calls the
        /// GC.SuppressFinalize method to indicate the the instance had been disposed
        /// and can skip the Finalize method.
        /// </summary>
        public void Dispose()
        {
            // Call the virtual dispose method and indicate that managed resources should also be released.
            this.Dispose(true);

            // Indicate that the instance has been disposed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This finalizer will run only if the Dispose method
        /// does not get called. It gives the base class the opportunity
        /// to finalize. Do not provide destructors in types derived
        /// from this class.
        /// </summary>
        ~EllalinCanBridge()
        {
            // Do not re-create Dispose clean-up code here.
            // Call Dispose(false) is optimal for readability and maintainability.
            this.Dispose(false);
        }

        #endregion IDisposable Members


        #region Events

        /// <summary>
        /// This event is fired when the bridge reports an EMCY (Emergency).
        /// </summary>
        public event EventHandler<EllalinCanEmcyReceivedEventArgs> EllalinCanEmcyReceived;

        #endregion Events
    }
}
