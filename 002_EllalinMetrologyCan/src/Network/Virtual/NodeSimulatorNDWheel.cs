#region

using System;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.Common.Logging;

#endregion

namespace Ellalin.Metrology.Can.Network.Virtual {
	/// <summary>
	/// Timer callback simulation node for ND wheel motor controller.
	/// </summary>
	public class NodeSimulatorNDWheel : INodeSimulator {
		#region Private Properties
		/// <summary>
		/// The delay before a move is reported as in progress.
		/// </summary>
		private const int DefaultMoveInProgressTime = 100;

		private const int DefaultMoveCompleteTime = 200;

		private const int DefaultHomeTime = 300;

		/// <summary>
		/// The default node id.
		/// </summary>
		private const int DefaultNodeId = 0x40;

		/// <summary>
		/// The stepper 2 initial position
		/// </summary>
		private const int InitialPosition = 0;

		private const string Motor2ControlWordDisplayName = "Motor 2 Control Word";
		private const string Motor2StatusWordDisplayName = "Motor 2 Status Word";
		private const string Motor2LlcTargetPercentDisplayName = "Motor 2 LLC Target Percent";

		/// <summary>
		/// Logger.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(typeof (NodeSimulatorNDWheel));

		/// <summary>
		/// The virtual CAN interface.
		/// </summary>
		private VirtualCanInterface _canInterface;

		/// <summary>
		/// The node id of the device being simulated.
		/// </summary>
		private byte _deviceNodeId;

		/// <summary>
		/// This is the device dictionary.
		/// </summary>
		private DeviceConfiguration _deviceConfiguration;

		/// <summary>
		/// The current position of the simulated motor.
		/// </summary>
		private int _currentPosition;

		private int _targetPosition;

		private readonly Timer _moveStartTimer;

		private readonly Timer _moveEndTimer;

		private readonly Timer _homeStartTimer;

		private readonly Timer _homeEndTimer;

		private readonly ManualResetEvent _moveInProgress;

		private readonly ManualResetEvent _homeInProgress;

		private readonly object _moveLock = new object();

		private static readonly CanIndex CanIndexMotor2ControlWord = new CanIndex(
			0x2020,
			0,
			true,
			Motor2ControlWordDisplayName);

		private static readonly CanIndex CanIndexMotor2StatusWord = new CanIndex(
			0x2021,
			0,
			true,
			Motor2StatusWordDisplayName);

		private static readonly CanIndex CanIndexMotor2LlcTargetPercent = new CanIndex(
			0x2028,
			0,
			true,
			Motor2LlcTargetPercentDisplayName);

		#endregion

		#region Public Interface

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeSimulatorNDWheel"/> class.
		/// </summary>
		public NodeSimulatorNDWheel() {
			_deviceNodeId = DefaultNodeId;
			_moveStartTimer = new Timer(ExecuteStatusWordMoveInProgressCommand,
										null, Timeout.Infinite, Timeout.Infinite);
			_moveEndTimer = new Timer(ExecuteEndMoveCommand,
										null, Timeout.Infinite, Timeout.Infinite);
			_homeStartTimer = new Timer(ExecuteHomeCommand,
										null, Timeout.Infinite, Timeout.Infinite);
			_homeEndTimer = new Timer(ExecuteEndHomeCommand,
										null, Timeout.Infinite, Timeout.Infinite);
			_moveInProgress = new ManualResetEvent(false);
			_homeInProgress = new ManualResetEvent(false);
		}

		#region INodeSimulator Members

		/// <summary>
		/// Node id of the device being simulated.
		/// </summary>
		public byte NodeId {
			get{
				return _deviceNodeId;
			}
			set{
				_deviceNodeId = value;
			}
		}

		private void WriteStatusWord(Motor2StatusWord status){
			Sdo sdo = new Sdo(NodeId, CanIndexMotor2StatusWord.Index,
				CanIndexMotor2StatusWord.SubIndex, 0x01);
			// NOTE: here we use primitive data format
			// while reality CAN device requires abstract
			// express.
			sdo.Data = DictionaryEntryConverter.GetBytes(
				DictionaryEntryDataType.Unsigned16, 
				status.StatusWord.ToString());
			_canInterface.SdoWrite(sdo);
		}

		private Motor2StatusWord ReadStatusWord(){
			Sdo sdo = new Sdo(NodeId, CanIndexMotor2StatusWord.Index,
				CanIndexMotor2StatusWord.SubIndex, 0x02);
			_canInterface.SdoRead(sdo);
			// NOTE: here we use primitive data format
			// while reality CAN device requires abstract
			// express.
			Motor2StatusWord status = new Motor2StatusWord(
				(ushort) DictionaryEntryConverter.ConvertToObject(DictionaryEntryDataType.Unsigned16, sdo.Data));
			return status;
		}

		/// <summary>
		/// Start a move.
		/// </summary>
		/// <param name="position">position in steps</param>
		private void StartMove(int position){
			Motor2StatusWord status = ReadStatusWord();
			bool homing = status.HomeStatus == MotorHomeStatus.HomeInProcess;

			lock (_moveLock){
				if (!homing && _moveInProgress.WaitOne(0, false)){
					Log.Warn("NDWheel simulator LLC move already in progress, cannot set new target position.");
					return;
				}
				_moveInProgress.Set();
				_targetPosition = position;
				_moveStartTimer.Change(DefaultMoveInProgressTime, -1);
			}
		}

		private void ExecuteStatusWordMoveInProgressCommand(object state){
			Motor2StatusWord status = ReadStatusWord();
			int currentStatusWord = status.StatusWord | 0x02; // add move in progress
			WriteStatusWord(new Motor2StatusWord(currentStatusWord));
			lock (_moveLock){
				double moveFraction = Math.Abs(_targetPosition - _currentPosition) / 65535d;
				_moveEndTimer.Change((int) (moveFraction * DefaultMoveCompleteTime + DefaultMoveInProgressTime), -1);
			}
		}

		private void ExecuteEndMoveCommand(object state){
			Motor2StatusWord status = ReadStatusWord();
			lock (_moveLock){
				_currentPosition = _targetPosition;

				_moveInProgress.Reset();
				_homeInProgress.Reset();
			}
			bool homing = status.HomeStatus == MotorHomeStatus.HomeInProcess;
			int currentStatusWord = status.StatusWord & 0x7FFFFFFD; // remove move in progress
			if (homing){
				currentStatusWord |= 0x10; // "at target position"
			}
			WriteStatusWord(new Motor2StatusWord(currentStatusWord));
		}

		private void StartHome(){
			if (_moveInProgress.WaitOne(0, false)){
				Log.Warn("NDWheel simulator LLC move already in progress, cannot start homing.");
				return;
			}
			if (_homeInProgress.WaitOne(0, false)){
				Log.Warn("NDWheel simulator LLC home already in progress, cannot start homing.");
				return;
			}
			_homeInProgress.Set();
			_homeStartTimer.Change(DefaultHomeTime, -1);
		}

		private void ExecuteHomeCommand(object state){
			Motor2StatusWord status = ReadStatusWord();
			int currentStatusWord = status.StatusWord | 0x08; // add "move to zero position in progress"
			currentStatusWord |= 0x10; // "at target position"
			currentStatusWord &= 0x7FFFFFEF; // remove "at target position"
			WriteStatusWord(new Motor2StatusWord(currentStatusWord));
			StartMove(InitialPosition);
		}

		private void ExecuteEndHomeCommand(object state){}

		public void VirtualInterfaceInitialized(VirtualCanInterface vci, DeviceConfiguration configuration){
			_canInterface = vci;
			_deviceConfiguration = configuration;
			_currentPosition = InitialPosition;
		}

		/// <summary>
		/// See <see cref="INodeSimulator.SdoWrite"/>.
		/// </summary>
		public void SdoWrite(Sdo sdo){
			CanIndex sdoCanIndex = new CanIndex((ushort) sdo.Index, (byte) sdo.SubIndex, true, string.Empty);
			if (sdoCanIndex == CanIndexMotor2LlcTargetPercent){
				// NOTE: here we use primitive data format
				// while reality CAN device requires abstract
				// express.
				ushort targetPosition = (ushort)DictionaryEntryConverter.ConvertToObject(
					DictionaryEntryDataType.Unsigned16, sdo.Data);
				StartMove(targetPosition);
			}
			else if (sdoCanIndex == CanIndexMotor2ControlWord){
				Motor2ControlWord controlWord = new Motor2ControlWord(sdo.Data[0]);
				if (controlWord.Homing)
					StartHome();
			}
		}

		/// <summary>
		/// See <see cref="INodeSimulator.SdoRead"/>.
		/// ** Not Supported ** 
		/// </summary>
		public void SdoRead(Sdo sdo){
		}

		/// <summary>
		/// See <see cref="INodeSimulator.TransmitPdo"/>.
		/// </summary>
		public void TransmitPdo(Pdo pdo){
			if (_deviceConfiguration == null){
				return;
			}
			foreach (PdoMap map in _deviceConfiguration.Dictionary.ReceivePdoMaps){
				if (map.CobId == pdo.CobId.Id){
					foreach (PdoVarObject varObject in map.PdoVarObjects){
						CanIndex canIndex = new CanIndex(
							varObject.MappedObject.Index, varObject.MappedObject.SubIndex, true, string.Empty);
						if (canIndex == CanIndexMotor2LlcTargetPercent){
							ushort targetPosition = (ushort)DictionaryEntryConverter.ConvertToObject(
								DictionaryEntryDataType.Unsigned16, PdoDataProcessor.ExtractDataFromPdo(varObject, pdo.Data));
							// Off the PDO receive thread: StartMove reads the status word through the
							// interface, which the PDO's sender holds until this handler returns.
							ThreadPool.QueueUserWorkItem(state => StartMove(targetPosition));
						}
					}
				}
			}
		}

		public void EmergencyTransmitted(CanEmergencyMsg message){}

		/// <summary>
		/// The network master is telling the devices to change there NMT state.
		/// </summary>
		/// <param name="nodeId">the node who is changing states</param>
		/// <param name="state">The state we are changing to.</param>
		public void NmtCommand(int nodeId, NmtCommand state){
			//
			// nothing to do here since NDWheel Sim doesn't
			// send heartbeats.
			//
		}


		#endregion

		#endregion
	}
}
