using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Can.Device;
using CanRingSpot = Ellalin.Metrology.Can.Device.RingSpot;
using CanRingSpotModeChangedEventArgs = Ellalin.Metrology.Can.Device.RingSpotModeChangedEventArgs;

namespace Ellalin.Metrology.Hardware.RingSpot
{
	/// <summary>
	/// The hardware device for the ring spot.
	/// </summary>
	[ActivationFactory("DMCanRingSpotDevice", false)]
	public class DMCanRingSpotDevice : HardwareDevice, IRingSpot
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(DMCanRingSpotDevice));
		private CanRingSpot ringSpotDevice;
		private string canRingSpotDeviceId;
		private bool registeredForRingSpotModeChangedEvent;


		/// <summary>
		/// Initializes a new instance of the <see cref="DMCanRingSpotDevice"/> class.
		/// </summary>
		public DMCanRingSpotDevice()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DMCanRingSpotDevice"/> class.
		/// </summary>
		/// <param name="configSection">The config section.</param>
		/// <param name="hardwareInformation">The hardware information.</param>
		/// <param name="devices">The devices.</param>
		public DMCanRingSpotDevice(ConfigurationSection configSection, HardwareInfo hardwareInformation,
		                           HardwareDeviceCollection devices)
			: this()
		{
			if (configSection == null)
			{
				throw new ArgumentNullException(@"configSection", @"DMFieldStopController configuration section is a null reference.");
			}
			if (devices == null)
			{
				throw new ArgumentNullException(@"devices", @"DMFieldStopController device collection is a null reference.");
			}

			CanRingSpotDeviceId = configSection.GetValue(@"CanRingSpotDeviceId");

			ringSpotDevice = devices[CanRingSpotDeviceId] as CanRingSpot;
			if (ringSpotDevice == null)
			{
				throw new ArgumentException(@"Invalid CAN RingSpot device reference.");
			}
		}


		/// <summary>
		/// Gets or sets the can device id.
		/// </summary>
		/// <value>The can device id.</value>
		public string CanRingSpotDeviceId
		{
			get
			{
				return canRingSpotDeviceId;
			}
			set
			{
				canRingSpotDeviceId = value;
			}
		}

		#region Implementation of IRingSpot

		/// <summary>
		/// Indicates that the ring spot mode has changed.
		/// </summary>
		public event EventHandler<RingSpotModeChangedEventArgs> RingSpotModeChanged;


		/// <summary>
		/// Fires the ring spot mode changed.
		/// </summary>
		/// <param name="e">The <see cref="Ellalin.Metrology.Hardware.RingSpot.RingSpotModeChangedEventArgs"/> instance containing the event data.</param>
		protected void OnRingSpotModeChanged(RingSpotModeChangedEventArgs e)
		{
			if (log.IsTraceEnabled)
			{
				string message = string.Format(@"OnRingSpotModeChanged: {0}", e.Mode);
				log.Trace(message);
			}
			EventDispatcher.Fire(RingSpotModeChanged, this, e);
		}

		#endregion

		///<summary>
		/// Called after all devices have been constructed but before Initialize().
		/// Used to set up inter-device relationships.
		///</summary>
		protected override void InitializeImplementation()
		{
			base.InitializeImplementation();
			if (ringSpotDevice != null && !registeredForRingSpotModeChangedEvent)
			{
				ringSpotDevice.RingSpotModeChanged += ringSpotDevice_RingSpotModeChanged;
				registeredForRingSpotModeChangedEvent = true;
			}
		}

		private void ringSpotDevice_RingSpotModeChanged(object sender, CanRingSpotModeChangedEventArgs e)
		{
			OnRingSpotModeChanged(new RingSpotModeChangedEventArgs((RingSpotMode)e.Mode));
		}

		/// <summary>
		/// Called before all devices are shutdown.
		/// </summary>
		protected override void ShutdownImplementation()
		{
			base.ShutdownImplementation();
			if (ringSpotDevice != null && registeredForRingSpotModeChangedEvent)
			{
				ringSpotDevice.RingSpotModeChanged -= ringSpotDevice_RingSpotModeChanged;
			}
		}

		/// <summary>
		/// Locks the ring spot.
		/// </summary>
		public void LockRingSpot()
		{
			if (ringSpotDevice != null)
			{
				ringSpotDevice.LockRingSpot();
			}
		}

		/// <summary>
		/// Unlocks the ring spot.
		/// </summary>
		public void UnlockRingSpot()
		{
			if (ringSpotDevice != null)
			{
				ringSpotDevice.UnlockRingSpot();
			}
		}

		/// <summary>
		/// Gets a value indicating whether the ringspot is locked.
		/// </summary>
		/// <value><c>true</c> if ringspot is locked; otherwise, <c>false</c>.</value>
		public bool IsRingSpotLocked
		{
			get
			{
				return (ringSpotDevice != null && ringSpotDevice.IsRingSpotLocked);
			}
		}

		/// <summary>
		/// Gets the current ring spot mode.
		/// </summary>
		/// <value>The ring spot mode.</value>
		public RingSpotMode RingSpotMode
		{
			get
			{
				return (RingSpotMode)ringSpotDevice.RingSpotMode;
			}
		}

		/// <summary>
		/// Sets the ring spot mode.
		/// </summary>
		/// <param name="mode">The mode.</param>
		public void SetRingSpotMode(RingSpotMode mode)
		{
			ringSpotDevice.SetRingSpotMode((Ellalin.Metrology.Can.Device.RingSpotMode)mode);
		}

		/// <summary>
		/// Starts an asynchronous change of the ring spot mode.
		/// </summary>
		/// <param name="mode">The mode.</param>
		/// <param name="callback">The callback.</param>
		/// <param name="asyncState">State of the async.</param>
		/// <returns></returns>
		public IAsyncResult BeginSetRingSpotMode(RingSpotMode mode, AsyncCallback callback, object asyncState)
		{
			return ringSpotDevice.BeginSetRingSpotMode((Ellalin.Metrology.Can.Device.RingSpotMode)mode, callback, asyncState);
		}

		/// <summary>
		/// Ends an asynchronous change of the ring spot mode.
		/// </summary>
		/// <param name="asyncResult">The async result.</param>
		/// <exception cref="Exception"></exception>
		public void EndSetRingSpotMode(IAsyncResult asyncResult)
		{
			var aSyncResult = (AsyncResult)asyncResult;

			bool completedSynchronously;
			try
			{
				aSyncResult.EndInvoke(120000, out completedSynchronously);
			}
			catch (RingSpotException ex)
			{
				throw new Exception(@"Error changing ringspot mode.", ex);
			}
			if (!completedSynchronously)
			{
				string txt = string.Format(@"Error moving ring spot, timed out after {0} ms.", 120000);
				var ex = new Exception(txt);
				aSyncResult.SetAsCompleted(ex, false);
				throw ex;
			}
		}
	}
}
