using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Hardware.FrameGrabbing;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Can
{
	/// <summary>
	/// Align view switch in a frame grabber that uses a CAN based I/O device.
	/// </summary>
	[CLSCompliant(false)]
	public class CanAlignViewSwitch : ConfigurableMbrObject, IAcquisitionSystemExtension
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(CanAlignViewSwitch));
		private const int DigitalOutputNodeId = 127;
		private const int DigitalOutputRegisterIndex = 25088;
		private const int DigitalOutputRegisterSubIndex = 1;
		private const byte AlignViewRegisterBit = 1;


		private EllalinCanBridgeNode bridgeNode;
		private IAcquisitionSystem acquisitionSystem;
		private string viewId;
		private string alignId;
		private string networkId;
		private EventHandler viewCameraOpenedEventHandler;
		private EventHandler alignCameraOpenedEventHandler;

		/// <summary>
		/// Gets or sets the configured view device id.
		/// </summary>
		/// <value>The view device id.</value>
		public string ViewDeviceId 
		{
			get
			{
				return viewId;
			}
			set
			{
				viewId = value;
			}
		}

		/// <summary>
		/// Gets or sets the configured align device id.
		/// </summary>
		/// <value>The align device id.</value>
		public string AlignDeviceId 
		{
			get
			{
				return alignId;
			}
			set
			{
				alignId = value;
			}
		}

		/// <summary>
		/// Gets or sets the bridge network reference id.
		/// </summary>
		/// <value>The netowrk reference.</value>
		public string NetworkReference 
		{
			get
			{
				return networkId;
			}
			set
			{
				networkId = value;
			}
		}

		private void VerifyAndSetDeviceIds(IAcquisitionSystem system)
		{
			// simple default of the first two cameras.
			// if not configured
			if (system.Cameras.Count >= 2)
			{
				if (string.IsNullOrEmpty(ViewDeviceId))
				{
					ViewDeviceId = system.Cameras[0].CameraName;
				}

				if (string.IsNullOrEmpty(AlignDeviceId))
				{
					AlignDeviceId = system.Cameras[1].CameraName;
				}
			}

		}

		private static EllalinCanBridgeNode GetBridgeNode(string networkId, HardwareDeviceCollection devices)
		{
			CanOpenNetwork network = devices[networkId] as CanOpenNetwork;
			EllalinCanBridgeNode bridgeNode = null;
			if (network != null)
			{
				CanNodeCollection nodes = network.Nodes;
				foreach (CanNode node in nodes)
				{
					var cnode = node as EllalinCanBridgeNode;
					if (cnode != null)
					{
						bridgeNode = cnode;
						break;
					}
				}
			}
			return bridgeNode;
		}

		private byte ReadDigitalOutput8()
		{
			byte value = 0;
			if (bridgeNode != null)
			{
				value = bridgeNode.DigitalOutputRead8();
			}
			else
			{
				// if not set (not in configuration), say the information daisy chained, and get it from the Zygobridge directly.
				if (EllalinCanBridge.Instance.IsConnected)
				{
					var buffer = new byte[1];
					EllalinCanBridge.Instance.SdoRead(new Sdo(DigitalOutputNodeId, DigitalOutputRegisterIndex,
					                                       DigitalOutputRegisterSubIndex, buffer));
					value = buffer[0];
				}
			}
			return value;
		}


		private void WriteDigitalOutput8(byte value)
		{
			if (bridgeNode != null)
			{
				bridgeNode.DigitalOutputWrite8(value);
			}
			else
			{
				// if not set, it is assumed it is daisy chained, that way the I/O command can get to the digital I/O box.
				if (EllalinCanBridge.Instance.IsConnected)
				{
					EllalinCanBridge.Instance.SdoWrite(new Sdo(DigitalOutputNodeId, DigitalOutputRegisterIndex,
					                                        DigitalOutputRegisterSubIndex, new[] {value}));
				}
			}
		}

		private void SelectViewOutput(AlignViewMode mode)
		{
			try
			{
				byte value = ReadDigitalOutput8();
				byte originalValue = value;
				if (mode == AlignViewMode.View)
				{
					value = (byte) (value & ~AlignViewRegisterBit); // clear
				}
				else
				{
					value = (byte) (value | AlignViewRegisterBit); // set
				}
				// make sure other I/O is not changed.
				if (value != originalValue)
				{
					WriteDigitalOutput8(value);
				}
			}
			catch (ArgumentNullException ae)
			{
				LogError(ae);
			}
			catch (EllalinCanOpenException ze)
			{
				LogError(ze);
			}
			catch (SdoException se)
			{
				LogError(se);
			}
		}

		private static void LogError(Exception e)
		{
			if (log.IsErrorEnabled)
			{
				log.Error(e);
			}
		}

		/// <summary>
		/// Registers or unregisters the align/view switch with the camera lifecycle/events.
		/// </summary>
		/// <param name="system">The frame grabber system.</param>
		/// <param name="register">if set to <c>true</c> register for the events, otherwise unregister.</param>
		public void RegisterCameraEvents(IAcquisitionSystem system, bool register)
		{
			if (!string.IsNullOrEmpty(ViewDeviceId))
			{
				ICamera viewCamera = system.Cameras[ViewDeviceId];
				if (viewCamera != null)
				{
					if (viewCameraOpenedEventHandler != null)
					{
						viewCamera.Opened -= viewCameraOpenedEventHandler;
						viewCameraOpenedEventHandler = null;
					}
					if (register)
					{
						viewCameraOpenedEventHandler = camera_Opened;
						viewCamera.Opened += viewCameraOpenedEventHandler;
					}
				}
			}
			if (!string.IsNullOrEmpty(AlignDeviceId))
			{
				ICamera alignCamera = system.Cameras[AlignDeviceId];
				if (alignCamera != null)
				{
					if (alignCameraOpenedEventHandler != null)
					{
						alignCamera.Opened -= alignCameraOpenedEventHandler;
						alignCameraOpenedEventHandler = null;
					}
					if (register)
					{
						alignCameraOpenedEventHandler = camera_Opened;
						alignCamera.Opened += alignCameraOpenedEventHandler;
					}
				}
			}
		}

		private void camera_Opened(object sender, EventArgs e)
		{
			var camera = sender as ICamera;
			if (camera != null)
			{
				if (!string.IsNullOrEmpty(ViewDeviceId) && string.Compare(camera.CameraName, ViewDeviceId, true) == 0)
				{
					SelectViewOutput(AlignViewMode.View);
				}
				else if (!string.IsNullOrEmpty(AlignDeviceId) &&
				         string.Compare(camera.CameraName, AlignDeviceId, true) == 0)
				{
					SelectViewOutput(AlignViewMode.Align);
				}
			}
		}

		/// <summary>
		/// Called when the frame grabbing system 
		/// and hardware devices have been initialized.
		/// </summary>
		/// <param name="system">The acquisition system.</param>
		/// <param name="devices">The hardware device cameras.</param>
		public void SystemInitialized(IAcquisitionSystem system, HardwareDeviceCollection devices)
		{
			if (system == null)
			{
				throw new ArgumentNullException("system");
			}
			if (devices == null)
			{
				throw new ArgumentNullException("devices");
			}

			acquisitionSystem = system;
			VerifyAndSetDeviceIds(system);
			RegisterCameraEvents(acquisitionSystem, true);
			bridgeNode = GetBridgeNode(NetworkReference, devices);
		}

		/// <summary>
		/// Called when the frame grabbing system is being shutdown.
		/// </summary>
		public void SystemShutdown()
		{
			RegisterCameraEvents(acquisitionSystem, false);
		}
	}
}
