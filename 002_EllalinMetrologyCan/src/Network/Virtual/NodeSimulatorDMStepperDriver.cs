#region

using System;
using System.Collections.Generic;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common.Logging;

#endregion

namespace Ellalin.Metrology.Can.Network.Virtual {
	/// <summary>
	/// This is a simulated node that acts like a dual motor stepper driver using a timer thread.
	/// </summary>
	internal class NodeSimulatorDMStepperDriver : INodeSimulator {
		#region Private Properties

		/// <summary>
		/// The default move time.
		/// </summary>
		private const int DefaultMoveTime = 250;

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
		private const string Motor2TargetPositionDispalyName = "Motor 2 Target Position";
		private const string Motor2ActualPositionDisplayName = "Motor 2 Actual Position";


		/// <summary>
		/// The node id of the device being simulated.
		/// </summary>
		private byte deviceNodeId;


		/// <summary>
		/// This is the device dictionary.
		/// </summary>
		private DeviceConfiguration deviceConfiguration;

		private VirtualCanInterface canInterface;

		private bool homing;


		/// <summary>
		/// The current position of the simulated motor.
		/// </summary>
		private int currentPosition;

		/// <summary>
		/// target position.
		/// </summary>
		private int targetPosition;

		private Timer moveTimer;

		private static CanIndex CanIndexMotor2TargetPosition =
			new CanIndex(
				0x2031,
				0,
				true,
				Motor2TargetPositionDispalyName);

		protected static CanIndex CanIndexMotor2ActualPosition =
			new CanIndex(
				0x2032,
				0,
				true,
				Motor2ActualPositionDisplayName);

		private static readonly CanIndex CanIndexMotor2ControlWord =
			new CanIndex(0x2020, 0, true, Motor2ControlWordDisplayName);

		private static readonly CanIndex CanIndexMotor2StatusWord =
			new CanIndex(0x2021, 0, true, Motor2StatusWordDisplayName);

		#endregion

		#region Public Interface

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeSimulatorDMStepperDriver"/> class.
		/// </summary>
		public NodeSimulatorDMStepperDriver(){
			deviceNodeId = DefaultNodeId;
			moveTimer = new Timer(ExecuteMoveCommand,
			                      null, Timeout.Infinite, Timeout.Infinite);
		}

		#region INodeSimulator Members

		/// <summary>
		/// Node id of the device being simulated.
		/// </summary>
		public byte NodeId {
			get{
				return deviceNodeId;
			}
			set{
				deviceNodeId = value;
			}
		}

		private void WriteActualPosition(int position){
			Sdo sdo = new Sdo(NodeId, CanIndexMotor2ActualPosition.Index, CanIndexMotor2ActualPosition.SubIndex, BitConverter.GetBytes(position));
			canInterface.SdoWrite(sdo);
		}

		// clears the status word bits in clearMask, then sets those in setMask
		private void WriteStatusWord(int setMask, int clearMask){
			Sdo sdo = new Sdo(NodeId, CanIndexMotor2StatusWord.Index, CanIndexMotor2StatusWord.SubIndex, 1);
			canInterface.SdoRead(sdo);
			sdo.Data = new byte[] { (byte) ((sdo.Data[0] & ~clearMask) | setMask) };
			canInterface.SdoWrite(sdo);
		}

		/// <summary>
		/// Start a move.
		/// </summary>
		/// <param name="position">position in steps</param>
		private void StartMove(int position){
			if (currentPosition != position){
				targetPosition = position;
				WriteStatusWord(Motor2StatusWord.MovingBit, 0);
				moveTimer.Change(DefaultMoveTime, DefaultMoveTime);
			}
		}

		private void CompleteMove(){
			moveTimer.Change(-1, -1);
			WriteActualPosition(targetPosition);
			currentPosition = targetPosition;
			// a home ends with home completed (0x18) in the status word
			WriteStatusWord(homing ? Motor2StatusWord.HomeStatusMask : 0, Motor2StatusWord.MovingBit);
			homing = false;
		}

		private void ExecuteMoveCommand(object state){
			CompleteMove();
		}

		public void VirtualInterfaceInitialized(
			VirtualCanInterface vci, DeviceConfiguration configuration){
			canInterface = vci;
			deviceConfiguration = configuration;
			currentPosition = InitialPosition;
			WriteActualPosition(currentPosition);
		}

		/// <summary>
		/// See <see cref="INodeSimulator.SdoWrite"/>.
		/// </summary>
		public void SdoWrite(Sdo sdo){
			CanIndex sdoCanIndex = new CanIndex((ushort) sdo.Index, (byte) sdo.SubIndex, true, string.Empty);
			if (sdoCanIndex == CanIndexMotor2TargetPosition &&
			    currentPosition != BitConverter.ToInt32(sdo.Data, 0)){
				StartMove(BitConverter.ToInt32(sdo.Data, 0));
			}
			else if (sdoCanIndex == CanIndexMotor2ControlWord && new Motor2ControlWord(sdo.Data[0]).Homing){
				// home: home in process (0x08) while moving to the initial position
				homing = true;
				targetPosition = InitialPosition;
				WriteStatusWord(0x08 | Motor2StatusWord.MovingBit, Motor2StatusWord.HomeStatusMask);
				moveTimer.Change(DefaultMoveTime, DefaultMoveTime);
			}
		}

		/// <summary>
		/// See <see cref="INodeSimulator.SdoRead"/>.
		/// ** Not Supported ** 
		/// </summary>
		public void SdoRead(Sdo sdo){}

		/// <summary>
		/// See <see cref="INodeSimulator.TransmitPdo"/>.
		/// </summary>
		public void TransmitPdo(Pdo pdo){
			foreach (PdoMap map in deviceConfiguration.Dictionary.ReceivePdoMaps){
				if (map.CobId == pdo.CobId.Id){
					foreach (PdoVarObject varObject in map.PdoVarObjects){
						CanIndex canIndex = new CanIndex(
							varObject.MappedObject.Index, varObject.MappedObject.SubIndex, true, string.Empty);
						if (canIndex == CanIndexMotor2TargetPosition){
							StartMove(BitConverter.ToInt32(PdoDataProcessor.ExtractDataFromPdo(varObject, pdo.Data), 0));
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
			// nothing to do here since this node doesn't send
			// heartbeats.
			//
		}

		#endregion

		#endregion
	}
}
