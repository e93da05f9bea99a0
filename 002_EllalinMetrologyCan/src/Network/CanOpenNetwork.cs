#region

using System;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network.Virtual;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

#endregion

/// <summary>
/// Contains the CanOpen sub layer classes.
/// </summary>
namespace Ellalin.Metrology.Can.Network {
	/// <summary>
	/// CanOpenNetwork
	/// </summary>
	public abstract class CanOpenNetwork : HardwareDevice {
		private static readonly ILog log = LogManager.GetLogger(typeof (CanOpenNetwork));

		private bool isConnected;
		private readonly CanNodeCollection canNodes;

		// Hold the device dictionaries and dictionary changes
		private readonly ConfigurationManager configurationManager;

		private string networkId;

		private bool configureNodesOnInitialize = true;
		private bool checkForOpenConnection;

		/// <summary>
		///Constructor
		/// </summary>
		protected CanOpenNetwork(){
			canNodes = new CanNodeCollection();
			configurationManager = new ConfigurationManager(canNodes);
			configurationManager.SaveParametersOnConfiguration = true;
		}

		public abstract void Connect();
		public abstract void Disconnect();
		public abstract void SendNmt(CanNode node, NmtCommand nmt);
		public abstract void SendNmt(NmtCommand nmt);
		public abstract NodeState GetNmt(CanNode node);
		public abstract CanNode GetCanNode(byte nodeId);
		public abstract CanNodeCollection GetCanNodes(byte nodeId);
		public abstract CanNode GetCanNode(String instNodeId);
		public abstract void AddCanNode(CanNode node);


		#region Public methods

		/// <summary>
		/// This function waits until a CanNode enters state.
		/// </summary>
		/// <param name="nodes">The CanOpen nodes collection we are waiting on.</param>
		/// <param name="state">The node state the collection nodes should enter into.</param>
		/// <param name="maxWait">The time to wait in milliseconds.</param>
		/// <remarks>A maxWait of -1 will wait forever unitl the state is reached.</remarks>
		/// <returns><b>true</b>, The state was entered on all nodes; otherwise, 
		///  <b>false</b> if the maximum time period is reached.</returns>
		/// <exception cref="ArgumentOutOfRangeException">If maxWait is negative.</exception>
		public static bool WaitUntilNmtState(CanNodeCollection nodes, NodeState state, int maxWait){
			if (log.IsDebugEnabled){
				log.Debug("WaitUntilNmtState(collection, " + state + ", " + maxWait + ").");
			}
			//Parameter validation
			if (maxWait < 0 && maxWait != -1){
				throw new ArgumentOutOfRangeException(
					"maxWait", maxWait, "The value of the maxWait parameter is negative, and is not equal to Timeout.Infinite.");
			}

			//The actual code
			Boolean connected = true;
			HighResolutionTimer stopwatch = new HighResolutionTimer();
			stopwatch.Start();
			DateTime cTime = DateTime.Now;

			foreach (CanNode node in nodes){
				int remainingWait = maxWait;
				if (maxWait != -1){
					TimeSpan timeDiff = DateTime.Now - cTime;
					double milliDuration = timeDiff.TotalMilliseconds;
					if (milliDuration > maxWait){
						connected = false;
						break;
					}
					remainingWait = maxWait - (int) milliDuration;
				}
				bool subResult = WaitUntilNmtState(node, state, remainingWait);
				if (!subResult){
					connected = false;
					break;
				}
			}

			if (log.IsDebugEnabled){
				if (connected){
					string msg = string.Format(
						"WaitUntilNmtState all nodes in {0}, waited for {1:f2} ms.", state, stopwatch.ElapsedMilliseconds);
					log.Debug(msg);
				}
				else{
					log.Debug("WaitUntilNmtState all nodes did not reach " + state + ".");
				}
			}
			return connected;
		}

		/// <summary>
		/// Wait for a node's NmtState to change.
		/// </summary>
		/// <remarks>The state is only checked when guard time or producer heartbeats are enabled on the node.
		/// If both guard time and producer heartbeats are disabled, the function does not wait.</remarks>
		/// <param name="node">CanOpen node of interest with changing NMT state</param>
		/// <param name="state">State transition the node should change to.</param>
		/// <param name="maxWait">The time to wait in milliseconds.</param>
		/// <returns><b>True</b>, on successful transition; otherwise, <b>false</b>.</returns>
		public static bool WaitUntilNmtState(CanNode node, NodeState state, int maxWait){
			if (log.IsDebugEnabled){
				log.Debug("WaitUntilNmtState ID: " + node.NodeId.ToString("X") + " wait for " + state + ", maximum wait " +
				          maxWait + " ms.");
			}
			//Parameter validation
			if (maxWait < 0 && maxWait != -1){
				throw new ArgumentOutOfRangeException(
					"maxWait", maxWait, "The value of the maxWait parameter is negative, and is not equal to Timeout.Infinite.");
			}

			//The actual code
			Boolean connected = true;
			HighResolutionTimer stopwatch = new HighResolutionTimer();
			stopwatch.Start();

			//If producer heartbeat or guard is R/O, that tells us heartbeats can't be disabled.
			//Otherwise we assume heartbeat or guard are R/W, and hence them being active must be checked.
			bool guardingCheckEnabled = false;
			try{
				if (node.CommunicationProfile.IsGuardTimeSupported && node.CommunicationProfile.GuardTime != 0){
					guardingCheckEnabled = true;
				}
				else if (node.CommunicationProfile.IsProducerHeartbeatTimeSupported &&
				         node.CommunicationProfile.ProducerHeartbeatTime != 0){
					guardingCheckEnabled = true;
				}
			}
			catch (SdoException sdoException){
				log.Debug("SdoException " + sdoException.SdoResult);
			}
			catch (EllalinCanOpenException cannotOpenEx){
				log.Debug("EllalinCanOpenException " + cannotOpenEx.ReturnValue);
			}
			catch (Exception guardEx){
				if (log.IsDebugEnabled){
					log.Debug("Error reading guard time, heartbeat, " + guardEx.Message);
					if (guardEx.InnerException != null){
						log.Debug(guardEx.InnerException.Message);
					}
				}
				//ignore possible exceptions if the device doesn't support these values.
			}

			if (guardingCheckEnabled){
				DateTime cTime = DateTime.Now;
				while (node.NmtState != state){
					System.Threading.Thread.Sleep(50);
					if (maxWait != -1){
						TimeSpan timeDiff = DateTime.Now - cTime;
						double milliDuration = timeDiff.TotalMilliseconds;
						if (milliDuration > maxWait){
							if (log.IsErrorEnabled){
								log.ErrorFormat(
									"[CanOpenNetwork.WaitUntilNmtState] timeout on wait for state [{0}] on node id [{1}]",
									state, node.NodeId.ToString("X"));
							}
							connected = false;
							break;
						}
					}
				}
			}
			else if (log.IsDebugEnabled){
				log.Debug("WaitUntilNmtState unable to determine state, ProducerHeartBeatTime and Node Guarding are both disabled.");
			}

			if (log.IsDebugEnabled){
				if (connected){
					string msg = string.Format(
						"WaitUntilNmtState ID: {0} is in {1} state, waited for {2:f2} ms.", node.NodeId.ToString("X"), state,
						stopwatch.ElapsedMilliseconds);
					log.Debug(msg);
				}
				else{
					log.Debug("WaitUntilNmtState ID: " + node.NodeId.ToString("X") + " did not reach " + state + ".");
				}
			}

			return connected;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Sets the network id.
		/// </summary>
		/// <param name="id">The new id of the network to be manipulated.</param>
		public void SetNetworkId(string id){
			networkId = id;
		}

		/// <summary>
		/// The connected state of the CanOpenNetwork.
		/// </summary>
		public bool IsConnected{
			get{
				return isConnected;
			}
			protected set{
				isConnected = value;
			}
		}

		/// <summary>
		/// Indicates whether or not  device configuration changes will written to the flash on when calling Initialize.
		/// </summary>
		public bool ConfigureNodesOnInitialize {
			get{
				return configureNodesOnInitialize;
			}
			set{
				configureNodesOnInitialize = value;
			}
		}

		/// <summary>
		/// True to check for an open connection, prior to sending a message over the network.
		/// </summary>
		public bool CheckForOpenConnection {
			get{
				return checkForOpenConnection;
			}
			set{
				checkForOpenConnection = value;
			}
		}

		#endregion

		#region Public Read Only Properties

		///<summary>
		///  The id of the network assocating with this implementation of CanOpenNetwork.
		///</summary>
		public string NetworkId{
			get{
				return networkId;
			}
		}

		/// <summary>
		/// The nodes found on the network.
		/// </summary>
		public abstract CanNodeCollection Nodes { get; }

		/// <summary>
		/// The network id.
		/// </summary>
		public override string DeviceIdString{
			get{
				return networkId;
			}
		}

		#endregion

		#region Accessors for derived objects

		protected CanNodeCollection InnerCanNodes{
			get{
				return canNodes;
			}
		}

		protected ConfigurationManager InnerConfigurationManager{
			get{
				return configurationManager;
			}
		}

		#endregion
	}
}
