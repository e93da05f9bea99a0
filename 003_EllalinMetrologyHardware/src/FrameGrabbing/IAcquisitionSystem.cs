using System;
using System.Collections.ObjectModel;

using Ellalin.Metrology.Common.Settings;

// Wrappers
using Ellalin.Metrology.FrameGrabbing.Interop;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
	/// <summary>
	/// Set of possible Acquisition System error codes.
	/// </summary>
	public enum AcqSysErrorCode: int
	{
		/// <summary>
		/// No Error
		/// </summary>
		NoError							= 0,

		/// <summary>
		/// Device open failure
		/// </summary>
		DeviceOpen						= 1,

		/// <summary>
		/// Control file syntax error or process failure
		/// </summary>
		ControlFile						= 2,

		/// <summary>
		/// Resource allocation failure
		/// </summary>
		HostResource					= 3,

		/// <summary>
		/// Input file open error or failure
		/// </summary>
		InputDeviceOpen					= 4,

		/// <summary>
		/// Device open failure
		/// </summary>
		DeviceBusy						= 5,

		/// <summary>
		/// Device not instantiated
		/// </summary>
		DeviceNotOpen					= 6,

		/// <summary>
		/// Device not in grab mode
		/// </summary>
		DeviceNotReady					= 7,

		/// <summary>
		/// Frame buffer does not exist
		/// </summary>
		DeviceBuffer					= 8,

		/// <summary>
		/// Framegrabber out of image buffer
		/// </summary>
		OutOfMemory						= 9,

		/// <summary>
		/// Framegrabber not supported
		/// </summary>
		InvalidMode						= 10,

		/// <summary>
		/// Invalid Parameter/Device
		/// </summary>
		InvalidDevice					= 11,

		/// <summary>
		/// Invalid passed parameter
		/// </summary>
		InvalidParameter				= 12,

		/// <summary>
		/// Input parameter Null or zero
		/// </summary>
		MissingParameter				= 13,

		/// <summary>
		/// Unexpected System API Failure
		/// </summary>
		SystemError						= 14,

		/// <summary>
		/// Unexpected System API resource allocation failure
		/// </summary>
		SystemResource					= 15,

		/// <summary>
		/// Timeout exceeded waiting for device to return frame.
		/// </summary>
		DeviceTimeout					= 16,

		/// <summary>
		/// Buffer overflow (data in buffer exceeds format)
		/// </summary>
		BufferOverflow					= 17,

		/// <summary>
		/// Bad or partial data received
		/// </summary>
		DeviceDataCorrupt				= 18,

		/// <summary>
		/// Unexpected failure
		/// </summary>
		Unknown							= 19,

		/// <summary>
		/// Incorrect device type (Width == 0 or Height == 0)
		/// </summary>
		Device							= 20,

		/// <summary>
		/// Data Lost
		/// </summary>
		DataLost						= 21,

		/// <summary>
		/// Failure to init camera
		/// </summary>
		DeviceInitialize				= 22,

		/// <summary>
		/// Invalid configuration file name
		/// </summary>
		InvalidConfigFile				= 23,

		/// <summary>
		/// Missing file
		/// </summary>
		FileNotFound					= 24,

		/// <summary>
		/// Field Drop Only
		/// </summary>
		FieldDrop						= 25,

		/// <summary>
		/// Not Supported
		/// </summary>
		NotSupported					= 26,
	}

    /// <summary>
    /// Specific types of cameras.  The enumeration value will
    /// identify a particular camera's interface implementation.
    /// </summary>
    public enum CameraType
	{
        /// <summary>Used if the camera has not been identified.</summary>
        Unknown = 0,

        /// <summary>An Illunis camera.</summary>
        Illunis,

        /// <summary>A custom camera.</summary>
        Custom
    }

	/// <summary>
	/// Interface implemented by all Acquisition System implementations.
	/// </summary>
	[CLSCompliant(false)]
	public interface IAcquisitionSystem : IDisposable
	{
		/// <summary>
		/// Initialize Acquisition System
		/// </summary>
		void Initialize();

		/// <summary>
		/// Shutdown Acquisition System
		/// </summary>
		void Shutdown();

		/// <summary>
		/// Add an Acquisition Module
		/// </summary>
        /// <param name="acquisitionDll">Acquisition DLL Path</param>
        /// <param name="acquisitionIni">Acquisition INI Path</param>
        void AddModule(string acquisitionDll, string acquisitionIni);

        /// <summary>
        /// Add An Acquisition Module
        /// </summary>
        /// <param name="pathInfo">Acquisition Module Path Information</param>
        void AddModule(AcquisitionModulePathInfo pathInfo);

        /// <summary>
        /// Add Acquisition Modules
        /// </summary>
        /// <param name="configSection">Acquisition Module Settings</param>
        void AddModules(ConfigurationSection configSection);

		/// <summary>
		/// Set the paths for configuration file and configuration binary file.
		/// </summary>
        /// <param name="configurationFilePath">Configuration File Full Path</param>
        /// <param name="binaryFilePath">Configuration Binary File Full Path</param>
        void SetConfigurationPaths(string configurationFilePath, string binaryFilePath);

        /// <summary>
        /// Get Image Acquisition Manager
        /// </summary>
        /// <returns>Image Acquisition Manager</returns>
        AcqController GetImageAcquisitionManager();

        /// <summary>
        /// Represents the current list of cameras (image sources).
        /// </summary>
        CameraCollection Cameras { get; }

        /// <summary>
        /// Get Camera
        /// </summary>
        /// <param name="cameraId">Camera ID</param>
        /// <returns>The Camera associated with the ID or null if 
        /// the ID is not in the list of cameras.</returns>
        ICamera GetCamera(UInt32 cameraId);

        /// <summary>
        /// Get Camera
        /// </summary>
        /// <param name="cameraName">Camera Name</param>
        /// <returns>The Camera associated with the camera Name or null if 
        /// the Name is not in the list of cameras.</returns>
        ICamera GetCamera(string cameraName);

        /// <summary>
        /// Frame Grabbers
        /// </summary>
        FrameGrabberCollection FrameGrabbers { get; }

        /// <summary>
        /// Frame Buffer Trigger
        /// </summary>
        ITriggerController TriggerController { get; set; }

		/// <summary>
		/// Sequence of registered acquisition module extensions.
		/// </summary>
		Collection<IAcquisitionSystemExtension> SystemExtensions {get;}

        /// <summary>
        /// The name of the configuration path.
        /// </summary>
        string ConfigurationPath { get; }

        /// <summary>
        /// The name of the path to the DLL files.
        /// </summary>
        string DevPath { get; }

		/// <summary>
		/// True if the system is initialized.
		/// </summary>
		bool IsInitialized {get;}
	}
}
