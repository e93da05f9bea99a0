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
		}

		/// <summary>
		/// Start a move.
		/// </summary>
		/// <param name="position">position in steps</param>
		private void StartMove(int position){
			if (currentPosition != position){
				targetPosition = position;
				moveTimer.Change(DefaultMoveTime, DefaultMoveTime);
			}
		}

		private void CompleteMove(){
			moveTimer.Change(-1, -1);
			WriteActualPosition(targetPosition);
			currentPosition = targetPosition;
		}

		private void ExecuteMoveCommand(object state){
			CompleteMove();
		}

		public void VirtualInterfaceInitialized(
			VirtualCanInterface vci, DeviceConfiguration configuration){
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
			    currentPosition != sdo.Data[0]){
				StartMove(sdo.Data[0]);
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
							PdoDataProcessor.ExtractDataFromPdo(varObject, pdo.Data);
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
