using System;

using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
	/// <summary>
	/// Interface for requesting that a class take the actions necessary
	/// to extend the behavior of an acquisition system.
	/// </summary>
	/// <remarks>The interface is binary-persistent as it must survive across
	/// the life of the a HardwareDeviceCollection.</remarks>
	[CLSCompliant(false)]
	public interface IAcquisitionSystemExtension
	{
		/// <summary>
		/// Notification that the standard actions of initializing an acquisition
		/// system has been performed.
		/// </summary>
		/// <param name="system">The initialized acquisition system.</param>
		/// <param name="devices">The devices created during system initialization.</param>
		void SystemInitialized(IAcquisitionSystem system,
		    HardwareDeviceCollection devices);

		/// <summary>
		/// Notification that the extension should now clean up and
		/// get ready to exit.
		/// </summary>
		/// <remarks>This method is called on exit of the app if SystemInitialized
		/// was called.</remarks>
		void SystemShutdown();
	}
}
