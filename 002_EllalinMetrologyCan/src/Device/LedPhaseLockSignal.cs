#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// These are phase lock signal modes available for light control hardware.
	/// By this we mean which input signal is driving the phase lock for the device.
	/// There are at least two distinct modes for a light engine.  Lights locked to VSYNC from
	/// the camera and lights driven by a hardware controller (e.g. PMAC Floating Point).
	/// </summary>
	public enum LedPhaseLockSignal
	{
		/// <summary>True for invalid phase lock modes</summary>
		Invalid = 0,

		/// <summary>In this mode an external input from the PMAC Floating Point is used in lieu of VSYNC</summary>
		ExternalInput = 1,

		/// <summary>In this mode, VSYNC from the camera engine drives the light engine</summary>
		Vsync = 2
	}
}
