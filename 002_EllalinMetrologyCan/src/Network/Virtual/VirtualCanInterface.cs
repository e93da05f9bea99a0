/*
 * Simulates a CAN interface in memory. It has 128 virtual nodes that hold device configurations
 * and dictionary entries, and SDO reads and writes go straight to those entries under syncRoot. A
 * PDO sent through TransmitPdo is queued for the "Pdo Receive" background thread. That thread
 * writes the mapped data into the target node's dictionary, passes the PDO to every simulator and
 * raises PdoReceived, and only then is the waiting sender released. The async update timer and the
 * sync producer rebuild transmit PDOs from dictionary values and send the ones whose transmission
 * rules are met. Nodes and simulators are added before Initialize, which reads the sync interval
 * and starts 50 ms async updates.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.EllalinCan;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using ILog = Ellalin.Metrology.Common.Logging.ILog;

namespace Ellalin.Metrology.Can.Network.Virtual
{
	/// <summary>
	/// Handles a <see cref="VirtualCanBridge"/> for communication of CAN messages.
	/// </summary>
	/// <remarks>
	/// 	<para><b>Change History</b></para>
	/// 	<list type="table">
	/// 		<listheader>
	/// 			<term>Date</term>
	/// 			<description>Description</description>
	/// 		</listheader>
	/// 		<item>
	/// 			<term>04/27/2009</term>
	/// 			<description>Initial revision.</description>
	/// 		</item>
	/// 	</list>
	/// </remarks>
	[System.ComponentModel.DefaultEvent("PdoReceived")]
	public class VirtualCanInterface : ICanInterface
	{
		/// <summary>
		/// Shared logger for mapping errors that are skipped and for PDOs whose processing times
		/// out.
		/// </summary>
		private static readonly Ellalin.Metrology.Common.Logging.ILog log =
			Ellalin.Metrology.Common.Logging.LogManager.GetLogger(typeof(VirtualCanInterface));

		#region Private fields

		/// <summary>
		/// Thread syncronization root.
		/// </summary>
		readonly object syncRoot = new object();
		/// <summary>
		/// isDisposed makes Dispose run once, isInitialized is set as the last step of Initialize,
		/// and isConnected only records Connect and Disconnect calls.
		/// </summary>
		private bool isDisposed;
		private bool isInitialized;
		private bool isConnected;

		/// <summary>
		/// Handlers keyed by COB-ID and by node id; OnPdoReceived and OnCanEmcyReceived call these
		/// before the public events.
		/// </summary>
		private readonly RegisteredPdoEventHandlerSet pdoEventSet;
		private readonly RegisteredEmcyEventHandlerSet canEmcyEventSet;
		#region Pdo processing
		/// <summary>
		/// Pairs a queued PDO with a ManualResetEvent so the thread that called TransmitPdo can
		/// block until the receive thread has finished with it.
		/// </summary>
		class SyncPdoQueueEntry : IDisposable
		{
			public SyncPdoQueueEntry()
			{
				processedEvent = new ManualResetEvent(false);
			}
			public SyncPdoQueueEntry(Pdo pdo)
				: this()
			{
				this.pdo = pdo;
			}
			public Pdo Pdo
			{
				get { return pdo; }
			}

			public bool Processed
			{
				// Setting true releases WaitUntilProcessed and setting false does nothing; the
				// event is never reset, so a processed entry stays signaled.
				set
				{
					if (value)
					{
						processedEvent.Set();
					}
				}
			}

			public bool WaitUntilProcessed()
			{
				// Returns false after 5000 ms without a signal; TransmitPdo then logs a warning
				// and leaves the entry undisposed.
				return processedEvent.WaitOne(5000, false);
			}

			readonly Pdo pdo;
			readonly ManualResetEvent processedEvent;
			private bool isDisposed;

			/// <summary>
			/// The wait handle is closed only on an explicit Dispose; the finalizer path just marks
			/// the entry disposed.
			/// </summary>
			protected virtual void Dispose(bool disposeManagedResources)
			{
				if (!isDisposed)
				{
					if (disposeManagedResources)
					{
						processedEvent.Close();
					}
					isDisposed = true;
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			~SyncPdoQueueEntry()
			{
				Dispose(false);
			}
		}
		/// <summary>
		/// TransmitPdo fills this queue and pdoReceiveThread drains it. pdoManualEvent stays set
		/// while entries may be waiting, and pdoSyncObject makes enqueue-and-set and
		/// check-and-reset atomic with respect to each other.
		/// </summary>
		private readonly Queue syncPdoQueue;
		private readonly ManualResetEvent pdoManualEvent;
		private readonly object pdoSyncObject;
		private readonly Thread pdoReceiveThread;
		/// <summary>
		/// Loop flag for the PDO thread; Dispose clears it before setting the event, so the woken
		/// thread exits after its current drain.
		/// </summary>
		private bool processPdos;
		#endregion

		#region Emergency processing
		/// <summary>
		/// Emergency counterpart of the PDO queue, event, lock, thread and loop flag, drained by
		/// EmergencyReceiveEventHandler.
		/// </summary>
		private readonly Queue syncEmcyQueue;
		private readonly ManualResetEvent emcyManualEvent;
		private readonly object emcySyncObject;
		private readonly Thread emcyReceiveThread;
		private bool processEmcyObjects;
		#endregion

		/// <summary>
		/// COB-IDs recorded by RegisterPdo, without duplicates, and emptied by UnregisterPdos.
		/// </summary>
		private readonly List<CobId> registeredPdos;
		/// <summary>
		/// Indexed directly by node id, and all 128 slots are filled in the constructor, so an id
		/// from 0 to 127 always finds a node and a larger id throws IndexOutOfRangeException.
		/// </summary>
		private readonly VirtualNode[] virtualNodes;
		/// <summary>
		/// Every simulator receives every PDO and SDO call, whatever its own NodeId.
		/// </summary>
		private readonly List<INodeSimulator> simulators;

		private readonly SyncProducer syncProducer;
		private readonly AsyncUpdateTimer asyncUpdateTimer;
		/// <summary>
		/// Started at construction; its elapsed microseconds give the time passed to transmit
		/// states and recorded for each sent PDO.
		/// </summary>
		private readonly HighResolutionTimer masterClock;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="VirtualCanInterface"/> class.
		/// </summary>
		public VirtualCanInterface()
		{
			registeredPdos = new List<CobId>();
			virtualNodes = new VirtualNode[128];
			for (int i = 0; i < virtualNodes.Length; i++)
			{
				virtualNodes[i] = new VirtualNode();
			}
			simulators = new List<INodeSimulator>();
			//
			masterClock = new HighResolutionTimer();
			masterClock.Start();
			//
			pdoEventSet = new RegisteredPdoEventHandlerSet();
			canEmcyEventSet = new RegisteredEmcyEventHandlerSet();
			// set up the timers for the tasks of the virtual node
			syncProducer = new SyncProducer();
			asyncUpdateTimer = new AsyncUpdateTimer();
			// AsyncUpdateInterval reports 0 until Initialize sets this to 50.
			asyncUpdateTimer.TimeInterval = 0;
			// connect the timer events
			syncProducer.SyncProduced += syncProducer_SyncProduced;
			asyncUpdateTimer.AsyncUpdateOccured += asyncUpdateTimer_AsyncUpdateOccured;
			#region Initialize Pdo processing
			//
			Queue syncQueue = new Queue();
			// Queue.Synchronized makes each single Enqueue, Dequeue or Count thread-safe; the
			// compound steps still depend on pdoSyncObject.
			syncPdoQueue = Queue.Synchronized(syncQueue);
			pdoSyncObject = new object();
			processPdos = true;
			//
			pdoManualEvent = new ManualResetEvent(false);
			//
			pdoReceiveThread = new Thread(PdoReceiveEventHandler);
			// Background thread, so it does not keep the process alive if Dispose is never called;
			// a new instance owns two running threads from this point on.
			pdoReceiveThread.IsBackground = true;
			pdoReceiveThread.Name = "Pdo Receive";
			pdoReceiveThread.Start();
			#endregion
			//
			#region Initialize Emergency processing
			//
			Queue syncEmcyQueue = new Queue();
			this.syncEmcyQueue = Queue.Synchronized(syncEmcyQueue);
			emcySyncObject = new object();
			processEmcyObjects = true;
			//
			emcyManualEvent = new ManualResetEvent(false);
			//
			emcyReceiveThread = new Thread(EmergencyReceiveEventHandler);
			emcyReceiveThread.IsBackground = true;
			emcyReceiveThread.Name = "Emcy Receive";
			emcyReceiveThread.Start();
			#endregion
		}
		#endregion

		#region Public methods
		// allows for the nodes to be set up in advance of initialization
		/// <summary>
		/// Adds a virtual node configuration.
		/// </summary>
		/// <param name="configuration">
		/// <see cref="DeviceConfiguration"/> used for the virtual node.
		/// </param>
		public void AddVirtualNode(DeviceConfiguration configuration)
		{
			// A null configuration is ignored, and a second configuration with the same node id
			// replaces the first. DevCommissioning.NodeId indexes virtualNodes directly, so it
			// must be below 128.
			if (configuration != null)
			{
				lock (syncRoot)
				{
					virtualNodes[configuration.DevCommissioning.NodeId].Configuration = configuration;
				}
			}
		}
		//
		/// <summary>
		/// Adds a virtual node simulator.
		/// </summary>
		/// <param name="simulator">
		/// <see cref="INodeSimulator"/> used for a virtual node.
		/// </param>
		public void AddNodeSimulator(
			INodeSimulator simulator)
		{
			// No lock and no duplicate check: adding a simulator twice makes it receive every call
			// twice.
			simulators.Add(simulator);
		}
		//
		/// <summary>
		/// Generates the emergency message.
		/// </summary>
		/// <param name="message">
		/// <see cref="CanEmergencyMsg"/>.
		/// </param>
		public void GenerateEmergencyMessage(
			CanEmergencyMsg message)
		{
			// Raised synchronously on the caller's thread; it does not pass through the emergency
			// queue.
			OnCanEmcyReceived(
				new CanEmcyReceivedEventArgs(message));
		}

		#endregion
		//
		#region protected/private - methods
		//
		/// <summary>
		/// Raises the <see cref="PdoReceived"/> event.
		/// </summary>
		/// <param name="e">
		/// <see cref="PdoReceivedEventArgs"/> that contains the event data.
		/// </param>
		/// <remarks>
		/// The <see cref="OnPdoReceived"/> method also allows for classes
		/// to handle the event without attaching a delegate.
		/// </remarks>
		protected virtual void OnPdoReceived(
			PdoReceivedEventArgs e)
		{
			// Handlers registered for this PDO's COB-ID run first, then PdoReceived subscribers.
			// When called from the receive loop, both run on the Pdo Receive thread.
			pdoEventSet.Invoke(e.Pdo, this, e);
			if (PdoReceived != null) PdoReceived(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CanEmcyReceived"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="CanEmcyReceivedEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnCanEmcyReceived(
			CanEmcyReceivedEventArgs e)
		{
			canEmcyEventSet.Invoke(e.Emergency.NodeId, this, e);
			if (CanEmcyReceived != null) CanEmcyReceived(this, e);
		}

		/// <summary>
		/// Runs for the object's lifetime. It waits for the event, drains every queued entry, then
		/// resets the event only if the queue is still empty under pdoSyncObject. TransmitPdo
		/// enqueues and sets under the same lock, so an entry added after the drain is either seen
		/// by the Count check or sets the event again, and is never left waiting.
		/// </summary>
		private void PdoReceiveEventHandler()
		{
			while (processPdos)
			{
				// wait here for the event to be signaled.  Will block until
				// the protocol event occurs.
				pdoManualEvent.WaitOne();
				// If the event fires but there are no protocols in the queue,
				// the ServiceProtocol thread was probably preempted by
				// the main thread between the calls to Set and WaitOne.
				// Alternatively, the main thread may have preempted this
				// thread and pulled all the available protocols out of the queue.
				while (syncPdoQueue.Count > 0)
				{
					SyncPdoQueueEntry entry = (SyncPdoQueueEntry)syncPdoQueue.Dequeue();
					// The entry is marked processed inside this call, so the sender in TransmitPdo
					// can resume while PdoReceived handlers are still running.
					ProcessRecievedPdo(entry);
					OnPdoReceived(new PdoReceivedEventArgs(entry.Pdo));
				}
				lock (pdoSyncObject)
				{
					// Make sure protocol queue is empty before resetting the event.
					if (syncPdoQueue.Count == 0)
					{
						pdoManualEvent.Reset();
					}
				}
			}
		}

		/// <summary>
		/// Same drain-and-reset pattern as the PDO loop, applied to queued CanEmergencyMsg items
		/// that are raised through OnCanEmcyReceived.
		/// </summary>
		private void EmergencyReceiveEventHandler()
		{
			while (processEmcyObjects)
			{
				// wait here for the event to be signaled.  Will block until
				// the protocol event occurs.
				emcyManualEvent.WaitOne();
				// If the event fires but there are no protocols in the queue,
				// the ServiceProtocol thread was probably preempted by
				// the main thread between the calls to Set and WaitOne.
				// Alternatively, the main thread may have preempted this
				// thread and pulled all the available protocols out of the queue.
				while (syncEmcyQueue.Count > 0)
				{
					CanEmergencyMsg emcy = syncEmcyQueue.Dequeue() as CanEmergencyMsg;
					OnCanEmcyReceived(new CanEmcyReceivedEventArgs(emcy));
				}
				lock (emcySyncObject)
				{
					// Make sure protocol queue is empty before resetting the event.
					if (syncEmcyQueue.Count == 0)
					{
						emcyManualEvent.Reset();
					}
				}
			}
		}

		/// <summary>
		/// Copies an outgoing PDO into the addressed node's dictionary. The node is picked by the
		/// COB-ID's node id, the first receive PDO map with the same COB-ID is used, and each
		/// mapped object's bytes are extracted and stored in the matching entry. Nodes lacking a
		/// configuration, dictionary or receive maps are skipped.
		/// </summary>
		private void UpdateDictionaryValuesFromTransmitPdo(Pdo pdo)
		{
			VirtualNode node = virtualNodes[pdo.CobId.NodeId];
			if ((node != null) &&
				(node.Configuration != null) && (node.Configuration.Dictionary != null) &&
				(node.Configuration.Dictionary.ReceivePdoMaps != null))
			{
				foreach (PdoMap map in node.Configuration.Dictionary.ReceivePdoMaps)
				{
					if (map.CobId == pdo.CobId.Id)
					{
						foreach (PdoVarObject var in map.PdoVarObjects)
						{
							// A failure on one mapped object is logged as a warning and the
							// remaining objects are still written.
							try
							{
								DictionaryIndex searchIndex = new DictionaryIndex();
								searchIndex.Index = var.MappedObject.Index;
								searchIndex.SubIndex = var.MappedObject.SubIndex;
								VirtualDictionaryEntry entry = node.DictionaryEntries[searchIndex];
								if (entry != null)
								{
									byte[] data = PdoDataProcessor.ExtractDataFromPdo(var, pdo.Data);
									entry.DictionaryValue = data;
								}
							}
							catch (Exception ex)
							{
								string message = ExceptionFormatter.FormatDescription(
									"Ignoring exception in UpdateDictionaryValuesFromTransmitPdo",
									ex);
								log.WarnFormat(message);
							}
						}
						// Only the first map with a matching COB-ID is applied.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Takes the sync period from object 0x1006 sub-index 0 of the first configured node, in
		/// node order, whose value parses as an unsigned 32-bit number. If none parses, the
		/// producer keeps its interval. A value above Int32.MaxValue makes Convert.ToInt32 throw
		/// OverflowException out of Initialize.
		/// </summary>
		private void InitializeSyncProducer()
		{
			// find the totalInterval to use for the sync
			foreach (VirtualNode node in virtualNodes)
			{
				if (node.Configuration != null)
				{
					VarObject obj =
						node.Configuration.Dictionary.VarObjects.GetVarObjectByIndex(
							0x1006, 0);
					if (obj != null)
					{
						uint value;
						bool found = DictionaryEntryConverter.TryParseUInt32(obj.ParameterValue, out value);
						if (found)
						{
							syncProducer.SyncInterval = Convert.ToInt32(value);
							break;
						}
					}
				}
			}
		}

		private void ProcessTransmitPdos()
		{
			// Called only from the two timer handlers, which already hold syncRoot; it walks all
			// 128 nodes and each node's transmit states.
			foreach (VirtualNode node in virtualNodes)
			{
				// check all the pdos with all the nodes to see if the values have changed
				// and if so then send them out if needed (if they are enabled and
				// also meet event based requirements)
				ProcessTransmitPdos(node, node.TransmitPdoStates);
			}
		}
		private void ProcessTransmitPdos(
			VirtualNode node,
			IEnumerable<TransmitPdoState> states)
		{
			if (states != null)
			{
				foreach (TransmitPdoState state in states)
				{
					ProcesTransmitPdo(node, state);
				}
			}
		}
		/// <summary>
		/// Sends one transmit PDO when its state signals that a transmission is due and its map is
		/// enabled. A change-of-state PDO goes out only if HasPdoChanged reports new data or an RTR
		/// is pending; every other transmission type goes out whenever signaled. For example, a
		/// change-of-state PDO rebuilt with identical bytes and no RTR is dropped, but the same PDO
		/// with RtrSignaled set is sent.
		/// </summary>
		private void ProcesTransmitPdo(
			VirtualNode node,
			TransmitPdoState state)
		{
			if (state == null) return;
			if (!state.IsTransmissionSignaled()) return;
			if (!state.PdoMap.IsEnabled) return;
			Pdo pdo = BuildPdo(node, state);
			if (pdo != null)
			{
				bool changed = state.HasPdoChanged(pdo);
				if (state.RtrSignaled ||
					(!state.PdoMap.TransmissionType.IsChangeOfState) ||
					((state.PdoMap.TransmissionType.IsChangeOfState) &&
					(changed != false)))
				{
					// send this pdo out
					TransmitPdo(pdo);
					// notify the transmit pdo state of the output event
					state.TransmittedPdo(
						(long)masterClock.ElapsedMicroseconds, pdo);
				}
			}
		}
		/// <summary>
		/// Fills a buffer of the map's size from the node's dictionary by copying the first
		/// SizeInBytes bytes of each mapped entry to its BytePosition. For example, a 2-byte object
		/// at position 2 whose value is {0x10,0x20,0x30,0x40} sets data[2]=0x10 and data[3]=0x20.
		/// </summary>
		private static Pdo BuildPdo(
			VirtualNode node, TransmitPdoState state)
		{
			// build out the data area of the pdo
			byte[] data = new byte[state.PdoMap.SizeInBytes];
			foreach (PdoVarObject var in state.PdoMap.PdoVarObjects)
			{
				for (int i = 0; i < var.SizeInBytes; i++)
				{
					DictionaryIndex searchIndex = new DictionaryIndex();
					searchIndex.Index = var.MappedObject.Index;
					searchIndex.SubIndex = var.MappedObject.SubIndex;
					VirtualDictionaryEntry entry = node.DictionaryEntries[searchIndex];
					// A missing entry, or one whose value is shorter than the mapped size,
					// contributes nothing and leaves those bytes zero.
					if ((entry != null) &&
						(entry.DictionaryValue.Length >= var.SizeInBytes))
					{
						data[var.BytePosition + i] =
							entry.DictionaryValue[i];
					}
				}
			}
			Pdo pdo = new Pdo(state.PdoMap.CobId);
			pdo.Data = data;
			return pdo;
		}

		/// <summary>
		/// Moves every transmit state to the master clock's current time, then sends whatever is
		/// due. syncRoot keeps this from interleaving with the sync handler and with SDO access.
		/// </summary>
		private void asyncUpdateTimer_AsyncUpdateOccured(object sender, EventArgs e)
		{
			lock (syncRoot)
			{
				// notify the appropriate transmit pdo states that the current time has changed
				foreach (VirtualNode node in virtualNodes)
				{
					List<TransmitPdoState> transmitStates = node.TransmitPdoStates;
					if (transmitStates != null)
					{
						foreach (TransmitPdoState state in transmitStates)
						{
							state.SetCurrentTime((long)masterClock.ElapsedMicroseconds);
						}
					}
				}
				// now process transmit the queue
				ProcessTransmitPdos();
			}
		}

		/// <summary>
		/// Works like the async handler, but calls SyncOccurred on every state instead of updating
		/// its time.
		/// </summary>
		private void syncProducer_SyncProduced(object sender, EventArgs e)
		{
			lock (syncRoot)
			{
				// notify the appropriate transmit pdo states that the current time has changed
				foreach (VirtualNode node in virtualNodes)
				{
					List<TransmitPdoState> transmitStates = node.TransmitPdoStates;
					if (transmitStates != null)
					{
						foreach (TransmitPdoState state in transmitStates)
						{
							state.SyncOccurred();
						}
					}
				}
				// now process transmit the queue
				ProcessTransmitPdos();
			}
		}

		/// <summary>
		/// Runs on the Pdo Receive thread. Marking the entry processed last releases the sender
		/// only after the dictionary and every simulator have seen the PDO.
		/// </summary>
		private void ProcessRecievedPdo(SyncPdoQueueEntry entry)
		{
			Pdo pdo = entry.Pdo;
			// update the dictionary values from the pdo and then send the pdo
			// to the simulators
			UpdateDictionaryValuesFromTransmitPdo(pdo);
			foreach (INodeSimulator simulator in simulators)
			{
				simulator.TransmitPdo(pdo);
			}
			entry.Processed = true;
		}
		#endregion

		#region ICanInterface Members

		/// <summary>
		/// Time when the <see cref="AsyncUpdateOccured"/> will update asynchronous transmits.
		/// </summary>
		public int AsyncUpdateInterval
		{
			// Reads 0 before Initialize and 50 afterwards.
			get { return asyncUpdateTimer.TimeInterval; }
		}

		/// <summary>
		/// Gets the current <see cref="SyncProducer"/> instance.
		/// </summary>
		public SyncProducer SyncProducer
		{
			get { return syncProducer; }
		}

		/// <summary>
		/// Performs any required initialization steps. This must be called before any
		/// messages are transmitted or received.
		/// </summary>
		public void Initialize()
		{
			// Order matters. The sync interval is set, then each simulator gets its node's
			// configuration (null if no configuration was added for that id), and only then is the
			// async timer given its 50 ms interval.
			InitializeSyncProducer();
			foreach (INodeSimulator simulator in simulators)
			{
				VirtualNode node = virtualNodes[simulator.NodeId];
				DeviceConfiguration config = null;
				if (node != null)
				{
					config = node.Configuration;
				}
				simulator.VirtualInterfaceInitialized(this, config);
			}
			// start the timer with an async update 50 ms after the last one.
			asyncUpdateTimer.TimeInterval = 50;
			isInitialized = true;
		}

		/// <summary>
		/// Gets a result indicating whether the interface has been initialized.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				return isInitialized;
			}
		}

		/// <summary>
		/// Makes a connection to a CAN bridge at the specified device address. 
		/// </summary>
		/// <param name="address"> Device address (typically "can0" or similar). </param>
		public void Connect(string address)
		{
			// Only sets the flag; the address is ignored, and both overloads behave the same.
			isConnected = true;
		}

		/// <summary>
		/// Makes a connection to a CAN bridge at the specified device address. 
		/// </summary>
		/// <param name="address"> Device address (typically "can0" or similar). </param>
		/// <param name="checkForOpenConnection"></param>
		public void Connect(string address, bool checkForOpenConnection)
		{
			isConnected = true;
		}

		/// <summary>
		/// Terminates the connection to a CAN bridge at the specified device address.
		/// </summary>
		public void Disconnect()
		{
			isConnected = false;
		}

		/// <summary>
		/// Gets a boolean indicating whether the bridge has been connected and initialized.
		/// </summary>
		public bool IsConnected
		{
			get { return isConnected; }
		}

		/// <summary>
		/// Enumerates all Devices (addresses) available on the computer.
		/// </summary>
		/// <returns>read-only collection of device addresses</returns>
		public ReadOnlyCollection<string> EnumerateBridges()
		{
			List<string> result = new List<string>();
			return new ReadOnlyCollection<string>(result);
		}

		/// <summary>
		/// Determines what nodes are connected to the CAN network. 
		/// </summary>
		/// <returns>An empty array; the virtual interface does not enumerate nodes.</returns>
		public NodeSearchResult[] EnumerateNodes()
		{
			return new NodeSearchResult[0];
		}

		/// <summary>
		/// Determines if the specified node is connected to the CAN network. 
		/// </summary>
		/// <param name="nodeId">0x01 - 0x7F</param>
		/// <returns>NodeSearchResult</returns>
		public NodeSearchResult FindNode(byte nodeId)
		{
			// Reports Found for every node id, whether or not a virtual node was configured for
			// it.
			return NodeSearchResult.Found;
		}

		/// <summary>
		/// Gets a device's operational state
		/// </summary>
		/// <param name="nodeId">0x01 - 0x7F</param>
		public NodeState GetNodeState(byte nodeId)
		{
			// Always NodeState.No, whatever the node id.
			return DS301.NodeState.No;
		}

		/// <summary>
		/// Accepted and ignored; node states are not modeled.
		/// </summary>
		public void SetNodeState(int nodeId, NmtCommand state)
		{
		}

		/// <summary>
		/// This method returns a PDO, if there are any waiting in the internal data queues
		/// that have not been retrived by the application.
		/// </summary>
		/// <returns>Always NULL for the virtual interface.</returns>
		public Pdo GetPdo()
		{
			return null;
		}

		/// <summary>
		/// Turns a remote request into RtrSignaled on the matching transmit state, which
		/// ProcesTransmitPdo treats as overriding the change-of-state check. The node comes from
		/// the COB-ID's node id; if that node has no configuration, all nodes are scanned and the
		/// last one with a transmit map for the COB-ID is used. Null PDOs and maps without
		/// RtrAllowed are ignored.
		/// </summary>
		public void RequestPdo(Pdo pdo)
		{
			if (pdo != null)
			{
				VirtualNode node = virtualNodes[pdo.CobId.NodeId];
				if (node.Configuration == null)
				{
					// check to see if there is a node that has a matching transmit pdo
					foreach (VirtualNode nd in virtualNodes)
					{
						foreach (TransmitPdoState state in nd.TransmitPdoStates)
						{
							if (state.PdoMap.CobId == pdo.CobId.Id)
							{
								node = nd;
							}
						}
					}
				}
				if (node.Configuration != null)
				{
					TransmitPdoState state = node.GetTransmitPdoState(pdo);
					if (state != null)
					{
						if (state.PdoMap.RtrAllowed)
						{
							// Under syncRoot, so a timer pass that is sending this PDO clears the
							// flag before the request is recorded, not after.
							lock (syncRoot)
							{
								state.RtrSignaled = true;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Sends a PDO with the specified data.
		/// </summary>
		/// <param name="pdo">Pdo to send, including COB-ID and data.</param>
		public void TransmitPdo(Pdo pdo)
		{
			// Holds syncRoot while waiting up to 5 seconds for the Pdo Receive thread, so SDO
			// calls and timer passes wait behind it. On timeout the entry is left undisposed,
			// because the thread may still set its event, and the data is logged as hex; for
			// example, {0x0A, 0xFF} becomes "0xA, 0xFF".
			lock (syncRoot)
			{
				SyncPdoQueueEntry entry = new SyncPdoQueueEntry(pdo);
				lock (pdoSyncObject)
				{
					// Enqueue and Set happen under pdoSyncObject, so the receive thread cannot
					// reset the event between them.
					syncPdoQueue.Enqueue(entry);
					pdoManualEvent.Set();
				}
				if (entry.WaitUntilProcessed())
				{
					entry.Dispose();
				}
				else
				{
					StringBuilder hexString = new StringBuilder();
					foreach (byte b in pdo.Data)
					{
						if (hexString.Length > 0)
						{
							hexString.Append(", ");
						}
						hexString.AppendFormat("0x{0:X}", b);
					}
					log.WarnFormat(
						"PDO processing did not complete in allotted time - CobId=0x{0:X}, Data={1}",
						pdo.CobId.Id,
						hexString);
				}
			}
		}
		/// <summary>
		/// Signals the device to transmit the specified PDO.
		/// </summary>
		/// <param name="pdo">Transmit Pdo to register.</param>
		/// <remarks>
		/// <para>
		/// This method will only request the device to transmit a PDO if the
		/// device was CANopen-configured (commissioned) for the PDO and the PDO
		/// is enabled to be transmitted on request.
		/// </para>
		/// <para>
		/// If this method is called a second time with the same TransmitCobId,
		/// the PDO will be requested from the device again; however, no additional
		/// packets will be queued up in the user-mode driver.
		/// </para>
		/// </remarks>
		public void RegisterPdo(
			Pdo pdo)
		{
			// Records the COB-ID once and requests nothing from any node.
			if (!registeredPdos.Contains(pdo.CobId))
			{
				registeredPdos.Add(pdo.CobId);
			}
		}
		/// <summary>
		/// Registers a method to be triggered when a PDO with a matching CobId has been received.
		/// </summary>
		/// <param name="pdo">PDO used to identify the event to register.</param>
		/// <param name="callback"><see cref="EventHandler{PdoReceivedEventArgs}"/> to call when the specified PDO is received.</param>
		public void RegisterPdoEvent(
			Pdo pdo,
			EventHandler<PdoReceivedEventArgs> callback)
		{
			pdoEventSet.AddHandler(pdo, callback);
		}
		/// <summary>
		/// Removes a method that was registered to be triggered 
		/// when a PDO with a matching CobId has been received.
		/// </summary>
		/// <param name="pdo">PDO used to identify the event to remove.</param>
		/// <param name="callback"><see cref="EventHandler{PdoReceivedEventArgs}"/> to remove from the specified PDO.</param>
		public void UnregisterPdoEvent(
			Pdo pdo,
			EventHandler<PdoReceivedEventArgs> callback)
		{
			pdoEventSet.RemoveHandler(pdo, callback);
		}

		/// <summary>
		/// Cancels signals set using RegisterPdo(). Does not cancel any currently-unserviced requests.
		/// </summary>
		public void UnregisterPdos()
		{
			registeredPdos.Clear();
		}
		/// <summary>
		/// This method transmits an SDO read and puts the response data into the SDO structure.
		/// </summary>
		/// <param name="sdo">Object Dictionary entry definition. </param>
		public void SdoRead(Sdo sdo)
		{
			// Zeroes the SDO buffer, then copies the stored value into it if the entry exists and
			// fits BufferSize; a longer value leaves the buffer all zero. Simulators are called
			// after the copy and can overwrite the result. An index missing from the dictionary
			// leaves zeros, raises no error and reaches no simulator.
			if (sdo != null)
			{
				lock (syncRoot)
				{
					// clear out the data of the sdo
					for (int i = 0; i < sdo.Data.Length; i++)
					{
						sdo.Data[i] = 0;
					}
					VirtualNode node = virtualNodes[sdo.NodeId];
					if (node != null)
					{
						DictionaryIndex searchIndex = new DictionaryIndex();
						searchIndex.Index = (int)sdo.Index;
						searchIndex.SubIndex = (int)sdo.SubIndex;
						VirtualDictionaryEntry entry = node.DictionaryEntries[searchIndex];
						if (entry != null)
						{
							byte[] value = entry.DictionaryValue;
							if (value.Length <= sdo.BufferSize)
							{
								value.CopyTo(sdo.Data, 0);
								sdo.Result = new SdoResult(value.Length, SdoAbortCode.None);
							}
							// now call the simulators
							foreach (INodeSimulator simulator in simulators)
							{
								if (simulator.NodeId == sdo.NodeId)
									simulator.SdoRead(sdo);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// This method transmits an SDO write with the data held in the SDO structure.
		/// </summary>
		/// <param name="sdo">Object Dictionary entry definition. </param>
		public void SdoWrite(Sdo sdo)
		{
			if (sdo != null)
			{
				lock (syncRoot)
				{
					// Assigns sdo.Data to the entry's value, then passes the SDO to the addressed
					// node's simulator. Writes to an index missing from the node's dictionary are dropped
					// silently and reach no simulator.
					VirtualNode node = virtualNodes[sdo.NodeId];
					if (node != null)
					{
						DictionaryIndex searchIndex = new DictionaryIndex();
						searchIndex.Index = (int)sdo.Index;
						searchIndex.SubIndex = (int)sdo.SubIndex;
						VirtualDictionaryEntry entry = node.DictionaryEntries[searchIndex];
						if (entry != null)
						{
							entry.DictionaryValue = sdo.Data;
							// now call the simulators
							foreach (INodeSimulator simulator in simulators)
							{
								if (simulator.NodeId == sdo.NodeId)
									simulator.SdoWrite(sdo);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Registers a method to be triggered when a CAN Emcy message has been received.
		/// </summary>
		/// <param name="nodeId">NodeID to use a match for the event.</param>
		/// <param name="callback"><see cref="EventHandler{CanEmcyReceivedEventArgs}"/> to call when the specified CAN Emcy is received.</param>
		public void RegisterCanEmcyEvent(
			byte nodeId,
			EventHandler<CanEmcyReceivedEventArgs> callback)
		{
			canEmcyEventSet.AddHandler(nodeId, callback);
		}
		/// <summary>
		/// Removes a method that was registered to be triggered 
		/// when a CAN Emcy message has been received.
		/// </summary>
		/// <param name="nodeId">NodeID to match.</param>
		/// <param name="callback"><see cref="EventHandler{CanEmcyReceivedEventArgs}"/> to remove from the specified CAN Emcy message.</param>
		public void UnregisterCanEmcyEvent(
			byte nodeId,
			EventHandler<CanEmcyReceivedEventArgs> callback)
		{
			canEmcyEventSet.RemoveHandler(nodeId, callback);
		}

		/// <summary>
		/// Occurs when a PDO has been received.
		/// </summary>
		[System.ComponentModel.Description("Occurs when a PDO has been received.")]
		public event EventHandler<PdoReceivedEventArgs> PdoReceived;

		/// <summary>
		/// Occurs when a CAN Emcy message has been received.
		/// </summary>
		[System.ComponentModel.Description("Occurs when a CAN Emcy message has been received.")]
		public event EventHandler<CanEmcyReceivedEventArgs> CanEmcyReceived;
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Disposes the specified managed resources.
		/// </summary>
		/// <param name="disposeManagedResources">Whether to Dispose manage resources.</param>
		protected virtual void Dispose(bool disposeManagedResources)
		{
			// Stops both receive threads by clearing their loop flags and setting their events,
			// waiting up to one second for each and interrupting any thread that has not finished.
			// It then disposes the handler sets, detaches and disposes both timers and closes the
			// event handles. The finalizer path only marks the object disposed.
			bool joined;
			lock (syncRoot)
			{
				if (!isDisposed)
				{
					if (disposeManagedResources)
					{
						// shut down the pdo processing loop
						processEmcyObjects = false;
						// The flags are cleared before the events are set, so each woken thread
						// finishes its drain, sees false and leaves its loop.
						processPdos = false;
						pdoManualEvent.Set();
						emcyManualEvent.Set();
						joined = pdoReceiveThread.Join(1000);
						if (!joined) pdoReceiveThread.Interrupt();
						joined = emcyReceiveThread.Join(1000);
						if (!joined) emcyReceiveThread.Interrupt();
						// release the registered event handlers
						pdoEventSet.Dispose();
						canEmcyEventSet.Dispose();
						// disconnect the timer events
						syncProducer.SyncProduced -= syncProducer_SyncProduced;
						asyncUpdateTimer.AsyncUpdateOccured -= asyncUpdateTimer_AsyncUpdateOccured;
						// remove the sync generation timer
						syncProducer.Dispose();
						asyncUpdateTimer.Dispose();
						// close the event handles
						pdoManualEvent.Close();
						emcyManualEvent.Close();
					}
					isDisposed = true;
				}
			}
		}

		/// <summary>
		/// Releases all resources used by this <see cref="VirtualCanInterface"/>.
		/// </summary>
		/// <remarks>
		/// </remarks>
		public void Dispose()
		{
			// Do not change this code.  Put cleanup code in Dispose(bool) above.
			Dispose(true);
			// Take yourself off the Finalization queue so a finalize isn't performed on your object.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finalizes this <see cref="VirtualCanInterface"/>.
		/// </summary>
		~VirtualCanInterface()
		{
			// Do not change this code.  Put cleanup code in Dispose(bool) above.
			Dispose(false);
		}
		#endregion
	}
}
