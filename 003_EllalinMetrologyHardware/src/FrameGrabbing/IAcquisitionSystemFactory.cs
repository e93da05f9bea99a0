using System;

using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
	/// <summary>
	/// Interface for objects that encapsulate code required to build an acquisition system.
	/// </summary>
	[CLSCompliant(false)]
	public interface IAcquisitionSystemFactory
	{
		/// <summary>
		/// AcquisitionSystem reference.
		/// </summary>
		IAcquisitionSystem AcquisitionSystem { get; }

		/// <summary>
		/// Defines the contract for building an AcquisitionSystem.  Call this method, then call
		/// the AcquisitionSystem property.
		/// </summary>
		/// <param name="config">Configuration Constraints</param>
        /// <param name="hardwareInformation">Hardware Information</param>
        void BuildAcquistionSystem(ConfigurationSettings config, HardwareInfo hardwareInformation);
	}
}
