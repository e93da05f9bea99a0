using System;
using Ellalin.Metrology.FrameGrabbing.Interop;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Instrument.Interfaces.Component;


namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    /// <summary>
    /// Frame grabbing device with related frame acquisition and display functionality.
    /// </summary>
    public class FrameGrabber : HardwareDevice
    {
        #region Construction
        /// <summary>
        /// Create a frame grabber.
        /// </summary>
        private FrameGrabber ()
        {
            this.frameGrabberName = String.Empty;
            this.defaultCopyTimeout = 1000;
        }

        /// <summary>
        /// Create a frame grabber.
        /// </summary>
        /// <param name="name">Name of the frame grabbing device.</param>
        /// <param name="acquisitionController">Frame grabber controller.</param>
        public FrameGrabber (string name, AcqController acquisitionController ) 
            : this()
        {
            this.frameGrabberName = name;
            this.acqController = acquisitionController;
            this.Initialize();
        }
        #endregion

        #region Initialization and Finalization
        /// <summary>
        /// Apply initial settings to hardware device.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            if ( this.acqController != null )
            {
                this.acqSystemInfo = this.acqController.SystemInfo;
                for (int c = 0; c < this.acqSystemInfo.AcquireDevices.Count; ++c)
                {
                    if ( this.acqSystemInfo.AcquireDevices[c].DeviceName == this.frameGrabberName )
                    {
                        this.acqDeviceInfo = this.acqSystemInfo.AcquireDevices[c];
                        break;
                    }
                }
            }
            if ( this.acqDeviceInfo != null )
            {
                this.deviceId = Convert.ToUInt32(this.acqDeviceInfo.DeviceId);
                this.SetHardwareDeviceState( (HardwareDeviceState)1 );
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Open acquisition device.
        /// </summary>
        public void Open ()
        {
            int retryCount = 0;
            bool done = false;
            while (!done)
            {
                try
                {
                    if ( this.IsOpen == false )
                    {
                        if ( this.acqSystemInfo.SelectedAcqDeviceId != this.deviceId )
                        {
                            ((AcqManager)this.acqController).SetCurrentAcqDevice( this.deviceId );
                        }
                        ((AcqManager)this.acqController).OpenDevice();
                    }
                    done = true;
                }
                catch( AcqSysInteropException e )
                {
                    // Allow for up to 2 retries
                    if ( retryCount < 2 )
                    {
                        ++retryCount;
                        if ( log.IsWarnEnabled )
                        {
                            string message = string.Format( "Error opening acq device {0}, attempting retry {1} of {2}.", this.FrameGrabberName, retryCount, 2 );
                            log.Warn( message, e );
                        }
                    }
                    else
                    {
                        AcqSysErrorCode code = (AcqSysErrorCode)e.ErrorCode;
                        string message = string.Format( "Error opening acq device ({0}), code - {1}", this.FrameGrabberName, code );
                        throw new AcqSysException( message, code, e );
                    }
                }
            }
        }

        /// <summary>
        /// Close an open frame grabber/acquisition device.
        /// </summary>
        public void Close ()
        {
            if ( this.IsOpen )
            {
                ((AcqManager)this.acqController).AcquireStop();
                ((AcqManager)this.acqController).CloseDevice();
            }
        }

        /// <summary>
        /// Set the frame grabber trigger type.
        /// </summary>
        /// <param name="trigger">Trigger type.</param>
        public void SetTrigger ( TriggerType trigger )
        {
            this.acqController.SetTrigger( (int)trigger );
        }

        /// <summary>
        /// Grab a series of frames.
        /// </summary>
        /// <param name="frames">Number of frames to grab.</param>
        public void GrabFrames ( int frames )
        {
            GrabFrames( frames, 0 );
        }

        /// <summary>
        /// Grab a series of frames.
        /// </summary>
        /// <param name="frames">Number of frames to grab.</param>
        /// <param name="wait">Seconds to wait between grabbing frames.</param>
        [CLSCompliant( false )]
        public void GrabFrames ( int frames, uint wait )
        {
            this.acqController.GrabFrames( frames, wait );
        }

        /// <summary>
        /// Copy data from a grabbed frame to a frame buffer.
        /// </summary>
        /// <param name="type">Type of frame to copy.</param>
        /// <param name="grabFrame">Frame grab number (only relevant for the Grabbed type).</param>
        /// <param name="frameBufferIndex">Frame buffer to write data into.</param>
        /// <param name="frameBuffer">Frame buffer to write into.</param>
        /// <param name="liveDisplay">Flag to indicate if live display should be engaged.</param>
        /// <param name="timeout">Amount of time to wait (1 msec units)</param>
        public void CopyFrame ( ReadType type, int grabFrame, int frameBufferIndex, FrameBuffer frameBuffer, 
            bool liveDisplay, int timeout )
        {
            switch ( type )
            {
                case ReadType.Buffer :
                    this.acqController.CopyFrame( -2, frameBufferIndex, frameBuffer, liveDisplay, timeout );
                    break;
                case ReadType.Latest :
                    this.acqController.CopyFrame( -1, frameBufferIndex, frameBuffer, liveDisplay, timeout );
                    break;
                case ReadType.Grabbed :
                    this.acqController.CopyFrame( grabFrame, frameBufferIndex, frameBuffer, liveDisplay, timeout );
                    break;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets a value indicating if the frame grabber is open.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                bool open = false;
                if ( ( this.acqDeviceInfo != null ) &&
                    ( this.acqSystemInfo.IsOpen == true ) &&
                    ( this.acqDeviceInfo.DeviceId == this.acqSystemInfo.SelectedAcqDeviceId ) )
                {
                    open = true;
                }
                return open;
            }
        }

        /// <summary>
        /// Gets the name of the frame grabber.
        /// </summary>
        public string FrameGrabberName
        {
            get { return this.frameGrabberName; }
        }

        /// <summary>
        /// Gets the id of the frame grabber.
        /// </summary>
        [CLSCompliant( false )]
        public uint FrameGrabberId
        {
            get { return this.deviceId; }
        }

        /// <summary>
        /// Gets/Sets the default frame copy timeout in milliseconds.
        /// </summary>
        public int DefaultCopyTimeout
        {
            get { return this.defaultCopyTimeout; }
            set { this.defaultCopyTimeout = value; }
        }

        /// <summary>
        /// Gets a reference to the frame grabber acquisition controller.
        /// </summary>
        public AcqController AcquisitionController
        {
            get { return this.acqController; }
        }

        /// <summary>
        /// Gets/Sets an associated display controller.
        /// </summary>
        public LiveDisplayController DisplayController
        {
            get { return this.displayController; }
            internal set { this.displayController = value; }
        }

        /// <summary>
        /// Gets/Sets an associated display window.
        /// </summary>
        public LiveDisplayWindow DisplayWindow
        {
            get { return this.displayWindow; }
            internal set { this.displayWindow = value; }
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets the underlying frame grabber
        /// </summary>
        internal AcqDevice DeviceInfo
        {
            get { return this.acqDeviceInfo; }
        }
        #endregion

        #region Class Fields
        private static readonly ILog log = LogManager.GetLogger(typeof(FrameGrabber));
        private string frameGrabberName;
        private uint deviceId;
        private AcqController acqController;
        private AcqSysInfo acqSystemInfo;
        private AcqDevice acqDeviceInfo;
        private LiveDisplayWindow displayWindow;
        private LiveDisplayController displayController;

        private int defaultCopyTimeout;
        #endregion
    }
}
