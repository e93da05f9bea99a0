/*
 * Loads image capture modules and exposes their frame grabbers and cameras as shared collections.
 * Callers first call SetConfigurationPaths, then queue modules with AddModule or AddModules, and
 * then call Initialize. Initialize builds one AcqController per queued module, in queue order, and
 * walks its devices to create a FrameGrabber per device and a Camera per input. Every camera's
 * Opening event is routed to a handler that closes the other open cameras on the same controller.
 * Shutdown stops live readers, disposes the controllers and empties the module queue, and Dispose
 * calls Shutdown only once.
 */
namespace Ellalin.Metrology.Hardware.FrameGrabbing;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.FrameGrabbing.Interop;

///<summary>
///	Represents a collection of frame grabber devices.
///</summary>
public class AcquisitionSystem : InfiniteLifetimeMbrObject, IAcquisitionSystem, IDisposable
    {
    /// <summary>
    /// The logger is keyed by the interface type, so messages appear under the IAcquisitionSystem
    /// logger name rather than this class name.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger(typeof (IAcquisitionSystem));

    ///<summary>
    ///	Initializes a new instance of the AcquisitionSystem class.
    ///</summary>
    public AcquisitionSystem()
        {
        // Only the collections are created here. configurationPath and devPath stay null until
        // SetConfigurationPaths assigns them.
        cameras = new CameraCollection();
        frameGrabbers = new FrameGrabberCollection();
        acquisitionManagers = new List<AcqController>();
        acquisitionSystemPaths = new List<AcquisitionModulePathInfo>();
        extensions = new Collection<IAcquisitionSystemExtension>();
        }

    ///<summary>
    ///	Initializes the Acquisition Module
    ///</summary>
    ///<remarks>
    ///	<see cref="AddModule"/>, <see cref="AddModules"/>, and <see cref="SetConfigurationPaths"/> must be called before calling this method.
    ///</remarks>
    public void Initialize()
        {
        // The work is done in InitializeImplementation, which can run with an empty module queue
        // because it then adds a default module itself.
        InitializeImplementation();
        }

    ///<summary>
    ///	Shuts down the AcquisitionSystem component
    ///</summary>
    public void Shutdown()
        {
        ShutdownImplementation();
        }

    ///<summary>
    ///	Adds an acquisition module to the AcquisitionSystem using the current configuration paths (which must be set with <see cref="SetConfigurationPaths"/>).
    ///</summary>
    ///<param name="acquisitionDll">The filename of the acquisition module.</param>
    ///<param name="acquisitionIni">The configuration file of the acquisition module.</param>
    ///<remarks>
    ///<para>At least one module must be added to the acquisition system before calling <see cref="Initialize"/>.</para>
    ///<para>Modules are initialized in the order they are added, so the first module added will be initialized first.</para>
    ///</remarks>
    public void AddModule(string acquisitionDll, string acquisitionIni)
        {
        // Uses the paths currently stored by SetConfigurationPaths, so that call must come first.
        // The overload below then resolves both names to full paths.
        AcquisitionModulePathInfo pathInfo = new AcquisitionModulePathInfo(acquisitionDll, acquisitionIni, configurationPath, devPath);
        AddModule(pathInfo);
        }

    ///<summary>
    ///	Adds an acquisition module to the AcquisitionSystem using the module specific configuration paths (which are fully specified at creation time).
    ///</summary>
    ///<param name="pathInfo">The module path settings initialized with the full file paths.</param>
    ///<remarks>
    ///<para>At least one module must be added to the acquisition system before calling <see cref="Initialize"/>.</para>
    ///<para>Modules are initialized in the order they are added, so the first module added will be initialized first.</para>
    ///</remarks>
    public void AddModule(AcquisitionModulePathInfo pathInfo)
        {
        // One ConfigurationFilePath object resolves both files. The config file name is resolved
        // against this system's ConfigurationPath first, before the object is pointed at DevPath,
        // because reusing it changes what GetConfigurationFileFullPath returns.
        ConfigurationFilePath configPath = new ConfigurationFilePath(false, null, ConfigurationPath, pathInfo.ConfigFileName);
        string configFileName = configPath.GetConfigurationFileFullPath();
        configPath.ConfigurationPath = this.DevPath;
        configPath.FileName = pathInfo.DllFileName;
        string dllFileName = configPath.GetConfigurationFileFullPath();
        // The resolved full paths replace the bare names before the entry is queued, so
        // InitializeImplementation passes full paths to AcqController.
        pathInfo.DllFileName = dllFileName;
        pathInfo.ConfigFileName = configFileName;
        acquisitionSystemPaths.Add(pathInfo);
        }

    ///<summary>
    ///	Adds an acquisition module to the AcquisitionSystem using configuration file paths.
    ///</summary>
    ///<param name="configSection">The configuration settings for the frame grabber extension modules.</param>
    ///<remarks>
    ///<para>At least one module must be added to the acquisition system before calling <see cref="Initialize"/>.</para>
    ///<para>Modules are initialized in the order they are added, so the first module added will be initialized first.</para>
    ///</remarks>
    public void AddModules(ConfigurationSection configSection)
        {
        // A null section and a section with no "Modules" subsection both end in the else branch,
        // which queues the default module.
        ConfigurationSection modulesSection = null;
        if (configSection != null)
			{
			modulesSection = configSection.GetSection("Modules");
			}
        if (modulesSection != null)
            {
            foreach (ConfigurationSection moduleSection in modulesSection.Sections)
                {
                // Only subsections whose names begin with "Module", for example "Module1" and
                // "Module2", are read, in the order the section lists them. Other subsections are
                // ignored.
                if (moduleSection.Name.StartsWith("Module"))
                    {
                    // A module subsection without these keys falls back to the default file names.
                    string dllName = moduleSection.GetValue("AcquisitionDll", "mpacq.dll");
                    string configName = moduleSection.GetValue("ConfigFile", "mpacq.ini");
                    AcquisitionModulePathInfo pathInfo = new AcquisitionModulePathInfo(dllName, configName, this.ConfigurationPath, this.DevPath);
                    AddModule(pathInfo);
					}
                }
            }
        else
            {
            // The default entry is queued directly, without the path resolution that AddModule
            // performs.
            AcquisitionModulePathInfo pathInfo = new AcquisitionModulePathInfo("mpacq.dll", "mpacq.ini");
            acquisitionSystemPaths.Add(pathInfo);
            }
        }

    ///<summary>
    ///	Sets the paths where the acquisition system configuration files and binary files are located.
    ///</summary>
    ///<param name="configurationFilePath">The full path for the configuration files.</param>
    ///<param name="binaryFilePath">The full path for the binary files.</param>
	///<exception cref="System.InvalidOperationException">Thrown after the acquisition system has been initialized.</exception>
	///<remarks>
    ///	This method must be called before calling <b>Initialize</b>.
    ///	If <paramref name="configurationFilePath"/> contains the path to a valid directory, the path
    ///	will be converted to a fully qualified path and stored as the configuration path. Otherwise
    ///	the configuration path will be stored as the empty string.
    ///	<p/>
    ///	If the <paramref name="binaryFilePath"/> parameter is set to "ConfigPath", the binary path
    ///	will be set to the configuration path. If it is set to "Exe", the binary path will be set to
    ///	the folder of the executable. If it is set to anything else, the binary path will be
    ///	set to the empty string.
    ///</remarks>
    public void SetConfigurationPaths(string configurationFilePath, string binaryFilePath)
        {
        // IsInitialized is true only while at least one controller is loaded. The paths can
        // therefore be changed again after Shutdown has cleared the controllers.
        if (this.IsInitialized)
            {
			throw new InvalidOperationException("Cannot modify acquisition system configuration paths after initialization.");
            }

        // Directory.Exists returns false for null, empty or nonexistent paths, so any of these
        // leaves the configuration path empty.
        if (Directory.Exists(configurationFilePath))
            {
			configurationPath = Path.GetFullPath(configurationFilePath);
            }
		else
		    {
			configurationPath = string.Empty;
		    }
        
		// The third argument makes the match case-insensitive, so "configpath" also matches. This
		// branch copies configurationPath, so it must run after the assignment above.
		if (string.Compare(binaryFilePath, "ConfigPath", true) == 0)
            {
			devPath = configurationPath;
		    }
		else if (string.Compare(binaryFilePath, "Exe", true) == 0)
            {
            // The application base folder ends with a separator, so GetDirectoryName leaves the
            // executable's folder.
                devPath = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            }
        else
            {
			devPath = string.Empty;
            }
		}

	///<summary>
	///	Gets the acquisition manager object, which provides access to the underlying acquisition system.
	///</summary>
	///<returns>An object implementing the IAcquisitionSystemManager interface.</returns>
	public AcqController GetImageAcquisitionManager()
		{
        // Only the controller of the first queued module is returned. The result is null before
        // Initialize and after Shutdown, because the list is then empty.
        AcqController manager = null;
        if (acquisitionManagers.Count > 0)
            {
            manager = acquisitionManagers[0];
            }
		return manager;
		}

	///<summary>
	///	Gets the specified camera.
	///</summary>
	///<param name="cameraId">The integer ID of the camera to get.</param>
	///<returns>The specified camera object.</returns>
    [CLSCompliant(false)]
	public ICamera GetCamera(uint cameraId)
		{
		return cameras[cameras.IndexOf(cameraId)];
		}

	///<summary>
	///	Gets the specified camera.
	///</summary>
	///<param name="cameraName">The name of the camera to get.</param>
	///<returns>The specified camera object, or null if no camera matches the specified name.</returns>
    [CLSCompliant(false)]
	public ICamera GetCamera(string cameraName)
		{
		// Looks the camera up by name through the collection's string indexer.
		return cameras[cameraName];
		}

	///<summary>
	///	Initializes the acquisition system.
	///</summary>
	private void InitializeImplementation()
        {
        // The guard skips building the formatted message when debug logging is off.
        if (log.IsDebugEnabled)
			{
			log.DebugFormat("Initializing Acquisition System, dll count {0}", acquisitionSystemPaths.Count);
			}

        // Releasing first keeps a repeated Initialize from holding controllers created by an
        // earlier call.
        ReleaseDevices();
        // current UI assumes there is an acquisition system even if it can not access the hardware.
        if (acquisitionSystemPaths.Count == 0)
            {
            AcquisitionModulePathInfo pathInfo = new AcquisitionModulePathInfo("mpacq.dll", "mpacq.ini");
            acquisitionSystemPaths.Add(pathInfo);
            }

        // Modules are initialized in queue order. If a controller's Initialize throws, the loop
        // stops, so later modules get no controller and that controller is never added to the
        // list.
        foreach (AcquisitionModulePathInfo modulePaths in acquisitionSystemPaths)
            {
            if (log.IsInfoEnabled)
                {
                log.Info("Initializing acquisition system...");
                log.InfoFormat("Using acquisition system configuration folder: {0}", modulePaths.ConfigurationPath);
                log.InfoFormat("Using acquisition system device folder: {0}", modulePaths.DevPath);
                log.InfoFormat("Using acquisition system dll: {0}", modulePaths.DllFileName);
                log.InfoFormat("Using acquisition system configuration file: {0}", modulePaths.ConfigFileName);
                }

            AcqController acquireController = new AcqController();
            acquireController.Initialize(modulePaths.ConfigurationPath, modulePaths.DevPath, modulePaths.DllFileName, modulePaths.ConfigFileName);
            acquisitionManagers.Add(acquireController);

            // Devices are enumerated right after each controller is initialized, so grabbers and
            // cameras are collected in module order.
            AddDevices(acquireController);
            }
        }

    ///<summary>
    ///	Shutdown the acquisition system.
    ///</summary>
    private void ShutdownImplementation()
        {
        if (acquisitionManagers != null)
            {
            ReleaseDevices();
            }

        // Emptying the queue means modules must be added again before the next Initialize.
        // Otherwise only the default module is used.
        acquisitionSystemPaths.Clear();
        }

    ///<summary>
    ///	Stops the cameras and disposes the controllers, then empties the device lists.
    ///</summary>
    private void ReleaseDevices()
        {
        // Handlers are detached and live readers stopped before any controller is disposed, so
        // no camera is still reading from a disposed controller.
        foreach (Camera camera in cameras)
            {
            camera.Opening -= new EventHandler(camera_Opening);
            camera.LiveReader.Stop();
            }
        foreach (AcqController acquireController in acquisitionManagers)
            {
            acquireController.Dispose();
            }
        acquisitionManagers.Clear();
        cameras.Clear();
        frameGrabbers.Clear();
        }

    ///<summary>
    ///	Adds the acquisition devices to the AcquisitionSystem collections.
    ///</summary>
    ///<param name="acquireController">The AcqController representing the acquisition system.</param>
	private void AddDevices(AcqController acquireController)
		{
		// Cameras are added through AddFrameGrabbers, which calls AddCameras for each grabber.
		AddFrameGrabbers(acquireController);
		}

	///<summary>
	///	Adds frame grabbers to the AcquisitionSystem collections.
	///</summary>
	///<param name="acquireController">The AcqController representing the acquisition system.</param>
	private void AddFrameGrabbers(AcqController acquireController)
		{
		// One FrameGrabber is created for each device the controller reports, and it keeps a
		// reference to that controller.
		AcqSysInfo acqSysInfo = acquireController.SystemInfo;
        int deviceCount = acqSysInfo.AcquireDevices.Count;
		for (int i = 0; i < deviceCount; i++)
			{
            AcqDevice acqDevice = acqSysInfo.AcquireDevices[i];
			FrameGrabber fg = new FrameGrabber(acqDevice.DeviceName, acquireController);

			// Each grabber gets its own display controller and its own window. The window is
			// registered with the controller before both are attached to the grabber.
			LiveDisplayController displayController = new LiveDisplayController();
			LiveDisplayWindow displayWindow = new LiveDisplayWindow(fg);
			displayController.RegisterDisplayWindow(displayWindow);
			fg.DisplayController = displayController;
			fg.DisplayWindow = displayWindow;

			frameGrabbers.Add(fg);

			AddCameras(fg);
			}
		}

	///<summary>
	///	Adds cameras associated with the specified frame grabber to the AcquisitionSystem camera collection.
	///</summary>
	///<param name="fg">The frame grabber object associated with the cameras to add.</param>
	private void AddCameras(FrameGrabber fg)
		{
		// One Camera is created for each input device of the grabber's device, and its id string
		// is set to the input's device name.
		AcqDevice acqDevice = fg.DeviceInfo;
		int cameraCount = acqDevice.InputDevices.Count;
		for (int i = 0; i < cameraCount; i++)
			{
            InputDevice acqInputDevice = acqDevice.InputDevices[i];
			Camera camera = new Camera(acqInputDevice.DeviceName, fg);
			camera.SetIdString(acqInputDevice.DeviceName);
			cameras.Add(camera);
            // Subscribing here means opening any camera runs camera_Opening, which can close its
            // siblings.
            camera.Opening += new EventHandler(camera_Opening);
			}
		}

    /// <summary>
    /// Holds a controller so that MatchesDevice can serve as the predicate for Cameras.FindAll and
    /// select the cameras that belong to that controller.
    /// </summary>
    private class MatchAcquireControllerDevices
        {
        private AcqController acquireController;

        public bool MatchesDevice(ICamera camera)
            {
            // Controllers are compared by reference identity, and a camera without a frame grabber
            // never matches.
            if (camera.FrameGrabber != null && Object.ReferenceEquals(camera.FrameGrabber.AcquisitionController, this.AcquireController))
                {
                return true;
                }
            return false;
            }

        public AcqController AcquireController
            {
            get { return acquireController; }
            set { acquireController = value; }
            }
        }

    /// <summary>
    /// Keeps at most one camera open per controller. For example, controller A has cameras 1 and 2
    /// with camera 1 open. Opening camera 2 finds cameras 1 and 2, skips camera 2 by id, and closes
    /// camera 1. Cameras on other controllers stay open.
    /// </summary>
    private void camera_Opening(object sender, EventArgs e)
        {
        Camera camera = sender as Camera;
        // With only one camera there is nothing to close. A sender that is not a Camera, or has no
        // frame grabber, is ignored.
        if (camera != null && camera.FrameGrabber != null && this.Cameras.Count > 1)
            {
            MatchAcquireControllerDevices matchController = new MatchAcquireControllerDevices();
            matchController.AcquireController = camera.FrameGrabber.AcquisitionController;

            IEnumerable<ICamera> cams = this.Cameras.FindAll(matchController.MatchesDevice);
            foreach (ICamera c in cams)
                {
                // Cameras are compared by CameraId, so the camera being opened is never closed by
                // this loop.
                if (c.CameraId != camera.CameraId &&
                    c.IsOpen)
                    {
                    c.Close();
                    }
                }
            }
        }

	///<summary>
	///	Gets the collection of interferometer cameras in the AcquisitionSystem.
	///</summary>
	///<value>A CameraCollection containing the interferometer cameras.</value>
    [CLSCompliant(false)]
	public CameraCollection Cameras
	    {
		// Returns the same collection instance for the object's whole lifetime. AddCameras fills
		// it and camera_Opening searches it.
		get { return cameras; }
		}

	///<summary>
	///	Gets the collection of frame grabbers in the AcquisitionSystem.
	///</summary>
	///<value>The FrameGrabberCollection containing the frame grabbers.</value>
	public FrameGrabberCollection FrameGrabbers
		{
		get { return frameGrabbers; }
		}

	///<summary>
	///	The device on the acquisition system that handles triggering synchronization.
	///</summary>
	///<value>An ITriggerController device.</value>
	public ITriggerController TriggerController
		{
        // The trigger controller is only stored and returned here. Nothing in this class sets or
        // uses it.
        get { return triggerController; }
        set { triggerController = value; }
		}

    ///<summary>
    ///	Gets the SystemExtensions collection for controlling user extensions of the acquisition system. 
    ///</summary>
    ///<value>An AcquisitionSystemExtensionCollection.</value>
    [CLSCompliant(false)]
    public Collection<IAcquisitionSystemExtension> SystemExtensions
        {
        // The collection is created empty in the constructor, and callers add to that same
        // instance.
        get { return extensions; }
        }

	///<summary>
	///	Gets the configuration path set with a call to SetConfigurationPaths. If SetConfigurationPaths is not called or called with invalid paths,
    /// ConfigurationPath is an empty string.
	///</summary>
    ///<value>A string containing the configuration file path.</value>
	///<remarks><see cref="SetConfigurationPaths"/></remarks>
    public string ConfigurationPath
        {
        get
            {
            return configurationPath;
            }
        }

	///<summary>
	///	Gets the device path set with a call to SetConfigurationPaths. If SetConfigurationPaths is not called or called with invalid paths,
    /// DevPath is an empty string.
	///</summary>
    ///<value>A string containing the device configuration path.</value>
	///<remarks><see cref="SetConfigurationPaths"/></remarks>
	public string DevPath
        {
        get
            {
            return devPath;
            }
        }

    ///<summary>
    ///	Gets a value indicating whether the acquisition system has been initialized.
    ///</summary>
    ///<value>True if the acquisition system has been initialized; otherwise, false.</value>
    public bool IsInitialized
        {
        get
            {
            // The result is true only if at least one controller exists and every controller
            // reports IsLoaded. For example, two controllers with the second not loaded give
            // false, and zero controllers also give false.
            bool isInitialized = true;
            int initCnt = acquisitionManagers.Count;
            foreach (var acqManager in acquisitionManagers)
                {
                if (!acqManager.IsLoaded)
                    {
                    isInitialized = false;
                    break;
                    }
                }
            if (initCnt == 0)
                {
                isInitialized = false;
                }
            return isInitialized;
            }
        }

    private CameraCollection cameras;
    private FrameGrabberCollection frameGrabbers;
    private ITriggerController triggerController;
    private Collection<IAcquisitionSystemExtension> extensions;
    /// <summary>
    /// Holds one controller per initialized module, in module order. GetImageAcquisitionManager
    /// returns the entry at index zero.
    /// </summary>
    private List<AcqController> acquisitionManagers;
    /// <summary>
    /// Holds the modules queued for Initialize. Shutdown empties it.
    /// </summary>
    private List<AcquisitionModulePathInfo> acquisitionSystemPaths;
    private string configurationPath;
	private string devPath;

	# region IDisposable implementation	

	///<summary>
	///	Releases the unmanaged resources used by the object and optionally releases the
	///	managed resources.
	///</summary>
	///<remarks>
    /// This code added to correctly implement the disposable
	/// pattern for this class.
    /// </remarks>
	/// <param name="disposeManagedResources">
	///	<b>true</b> to release both managed and unmanaged resources; 
	///	<b>false</b> to release only unmanaged resources.
	///</param>
	protected virtual void Dispose( bool disposeManagedResources )
		{
		// The flag makes a second Dispose call do nothing. Shutdown runs only on the managed path,
		// so the finalizer never touches the controllers or cameras.
		if( !this.isDisposed )
			{
			if( disposeManagedResources )
				{
                Shutdown();
				}
			// The flag is set on both the managed and the finalizer path, so finalization after a
			// Dispose, or the reverse, does no more work.
			this.isDisposed = true;
			}
		}

	/// <summary>
	/// Releases all resources used by this object.
	/// </summary>
	/// <remarks>
	/// This code added to correctly implement the disposable pattern.
	/// </remarks>
	public void Dispose()
		{
		Dispose( true );
		// Take yourself off the Finalization queue 
		// to prevent finalization code for this object
		// from executing a second time.
		GC.SuppressFinalize( this );
		}

	/// <summary>
	/// This destructor will run only if the Dispose method does not get called.
	/// It gives the base class the opportunity to finalize.
	/// Do not provide destructors in types derived from this class.
	/// </summary>
	/// <remarks>
	/// This code added to correctly implement the disposable pattern.
	/// </remarks>
	~AcquisitionSystem() 
		{
		// Do not re-create Dispose clean-up code here.
		// Calling Dispose(false) is optimal in terms of
		// readability and maintainability.
		Dispose( false );
		}

	///<summary>
	///	True if this object has been disposed; otherwise, false.
	///</summary>
	///<remarks>
	/// This code added to correctly implement the disposable pattern.
	/// </remarks>
	private bool isDisposed = false;

	#endregion
	}
