/*
 * Wraps one named input of a frame grabber as a camera. Initialization finds the input in the
 * grabber's device info, builds the mode list and takes the input's current mode as the selected
 * mode. Opening the camera opens the grabber and pushes the stored mode and data scale to the
 * acquisition manager; while closed, SetMode only records the choice, which the next Open applies.
 * Grab and copy calls forward to the grabber, turning interop errors into AcqSysException with the
 * device error code, and events bracket opening, closing, mode changes, grabs and copies.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.FrameGrabbing.Interop;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    /// <summary>
    /// A camera: one input of a frame grabber, with its modes, exposure, live reader and display.
    /// </summary>
    [CLSCompliant(false)]
    public class Camera : HardwareDevice, ICamera
    {
        #region Construction
        /// <summary>
        /// Create the camera on the frame grabber input of the given name.
        /// </summary>
        /// <param name="name">Name of the input device.</param>
        /// <param name="frameGrabber">Frame grabber the input belongs to.</param>
        public Camera(string name, FrameGrabber frameGrabber)
        {
            this.cameraName = name;
            this.frameGrabber = frameGrabber;
            this.modes = new CameraModeCollection();
            // A 1 by 1 scale makes AcquireWindow the full mode size until a mode or caller sets
            // another scale.
            this.dataScale = new IntPoint2D(1, 1);
            this.exposure = new CameraExposureController(frameGrabber.AcquisitionController);
            this.aoi = new CameraAoiController();
            this.liveReader = new ContinuousReader();
            // Called last, after the grabber, mode list and helpers are assigned, since
            // initialization reads them.
            this.Initialize();
        }
        #endregion

        #region Initialization and Finalization
        /// <summary>
        /// Reads the modes of the input and selects its current mode.
        /// </summary>
        protected override void InitializeImplementation()
        {
            AcqDevice device = this.frameGrabber.DeviceInfo;
            if (device == null)
            {
                // Without device info no modes are read and base initialization is not reached.
                return;
            }
            for (int i = 0; i < device.InputDevices.Count; ++i)
            {
                InputDevice input = device.InputDevices[i];
                if (input.DeviceName == this.cameraName)
                {
                    // Packs the grabber id above the low 8 bits and the input index in them:
                    // grabber 2, input 1 gives 2*256+1 = 513.
                    this.cameraId = (this.frameGrabber.FrameGrabberId << 8) + (uint)i;
                    this.modes.Clear();
                    foreach (InputMode inputMode in input.InputModes)
                    {
                        CameraMode cameraMode = new CameraMode(inputMode);
                        // The value Add returns is handed to the mode as its index.
                        cameraMode.SetModeIndex(this.modes.Add(cameraMode));
                        // If no listed mode has the input's current id, mode and dataScale keep
                        // their earlier values.
                        if (inputMode.ModeId == input.CurrentModeId)
                        {
                            this.mode = cameraMode;
                            this.dataScale = cameraMode.DataScale;
                        }
                    }
                    // Base initialization runs only when an input with this camera's name is
                    // found.
                    base.InitializeImplementation();
                    break;
                }
            }
        }

        /// <summary>
        /// Closes the camera.
        /// </summary>
        protected override void ShutdownImplementation()
        {
            if (this.IsOpen)
            {
                // Closing first also turns live display off before the base shutdown.
                this.Close();
            }
            base.ShutdownImplementation();
        }
        #endregion

        #region Open/Close
        public void Open()
        {
            if (this.IsOpen)
            {
                return;
            }
            OnEvent(this.Opening, EventArgs.Empty);
            this.frameGrabber.Open();
            // The stored mode is pushed to hardware on every open, because SetMode on a closed
            // camera only records it; if ApplyMode throws, open is already true and Opened is not
            // raised.
            this.open = true;
            ApplyMode(this.mode, this.dataScale.X, this.dataScale.Y);
            OnEvent(this.Opened, EventArgs.Empty);
        }

        public void Close()
        {
            if (!this.IsOpen)
            {
                return;
            }
            OnEvent(this.Closing, EventArgs.Empty);
            if (this.isLive)
            {
                // Live display is turned off while the grabber is still open.
                this.SetLive(false);
            }
            this.frameGrabber.Close();
            this.open = false;
            OnEvent(this.Closed, EventArgs.Empty);
        }
        #endregion

        #region Modes
        public void SetMode(uint modeId, int scaleX, int scaleY)
        {
            this.SetMode(this.GetMode(modeId), scaleX, scaleY);
        }

        public void SetMode(string modeName, int scaleX, int scaleY)
        {
            this.SetMode(this.GetMode(modeName), scaleX, scaleY);
        }

        public void SetMode(CameraMode mode, int scaleX, int scaleY)
        {
            this.SetMode(mode, scaleX, scaleY, false);
        }

        public void SetMode(CameraMode mode, int scaleX, int scaleY, bool forceMode)
        {
            // Rejects null and any mode that belongs to another camera's collection.
            if (mode == null || !this.modes.Contains(mode))
            {
                throw new ArgumentException("The mode is not a mode of camera " + this.cameraName + ".", "mode");
            }
            // Scales divide the mode size in AcquireWindow, so values below 1 are refused.
            if (scaleX < 1 || scaleY < 1)
            {
                throw new ArgumentOutOfRangeException("scaleX", "The data scale must be at least 1.");
            }
            // Same mode instance, compared by reference, and same scale is a no-op with no events
            // unless forceMode is set.
            if (!forceMode && ReferenceEquals(mode, this.mode) && this.dataScale.X == scaleX && this.dataScale.Y == scaleY)
            {
                return;
            }
            CameraModeChangedEventArgs args = new CameraModeChangedEventArgs(mode);
            EventHandler<CameraModeChangedEventArgs> changing = this.ModeChanging;
            if (changing != null)
            {
                changing(this, args);
            }
            // Hardware changes only while open; if ApplyMode throws, the stored mode and scale
            // stay as they were and ModeChanged is not raised, though ModeChanging already was.
            if (this.IsOpen)
            {
                ApplyMode(mode, scaleX, scaleY);
            }
            this.mode = mode;
            this.dataScale = new IntPoint2D(scaleX, scaleY);
            EventHandler<CameraModeChangedEventArgs> changed = this.ModeChanged;
            if (changed != null)
            {
                changed(this, args);
            }
        }

        public CameraMode GetMode(uint modeId)
        {
            return this.modes.GetModeById((int)modeId);
        }

        public CameraMode GetMode(string modeName)
        {
            return this.modes[modeName];
        }

        private void ApplyMode(CameraMode mode, int scaleX, int scaleY)
        {
            if (mode == null)
            {
                return;
            }
            try
            {
                ((AcqManager)this.frameGrabber.AcquisitionController).SetCurrentInputMode(mode.ModeId, scaleX, scaleY);
            }
            catch (AcqSysInteropException e)
            {
                // Interop failures leave as AcqSysException carrying the device error code;
                // Translate logs them first.
                throw Translate(e);
            }
        }
        #endregion

        #region Grabbing
        public void SetLive(bool live)
        {
            // Going live needs an open camera; switching live off is allowed at any time.
            if (live && !this.IsOpen)
            {
                throw new InvalidOperationException("Camera " + this.cameraName + " must be open to go live.");
            }
            // Without a display controller only the live flag changes.
            if (this.DisplayController != null)
            {
                if (live)
                {
                    this.DisplayController.EnableDisplay();
                }
                else
                {
                    this.DisplayController.DisableDisplay();
                }
            }
            this.isLive = live;
        }

        public void GrabFrames(int frames)
        {
            this.GrabFrames(frames, 0);
        }

        public void GrabFrames(int frames, uint wait)
        {
            // GrabStarted fires before the grab, so listeners hear of grabs that then fail.
            EventHandler<GrabFramesEventArgs> started = this.GrabStarted;
            if (started != null)
            {
                started(this, new GrabFramesEventArgs(frames));
            }
            try
            {
                this.frameGrabber.GrabFrames(frames, wait);
            }
            catch (AcqSysInteropException e)
            {
                throw Translate(e);
            }
        }

        public void SetTrigger(TriggerType trigger)
        {
            this.frameGrabber.SetTrigger(trigger);
        }

        /// <summary>
        /// Stops acquisition directly on the acquisition manager; interop errors here are not
        /// translated.
        /// </summary>
        public void GrabAbort()
        {
            ((AcqManager)this.frameGrabber.AcquisitionController).AcquireStop();
        }

        public void CopyFrame(ReadType type, int grabFrame, int frameBufferIndex, FrameBuffer frameBuffer, bool liveDisplay, int timeOut)
        {
            try
            {
                this.frameGrabber.CopyFrame(type, grabFrame, frameBufferIndex, frameBuffer, liveDisplay, timeOut);
            }
            catch (AcqSysInteropException e)
            {
                throw Translate(e);
            }
            // FrameCopied fires only after the copy succeeded.
            EventHandler<FrameCopiedEventArgs> copied = this.FrameCopied;
            if (copied != null)
            {
                copied(this, new FrameCopiedEventArgs(frameBuffer, frameBufferIndex, type));
            }
        }

        public void CopyBufferFrame(int frameBufferIndex, FrameBuffer frameBuffer)
        {
            this.CopyBufferFrame(frameBufferIndex, frameBuffer, this.frameGrabber.DefaultCopyTimeout);
        }

        public void CopyBufferFrame(int frameBufferIndex, FrameBuffer frameBuffer, int timeOut)
        {
            this.CopyFrame(ReadType.Buffer, 0, frameBufferIndex, frameBuffer, false, timeOut);
        }

        public void CopyLatestFrame(FrameBuffer frameBuffer)
        {
            // Copies into buffer index 0 with the grabber's default timeout.
            this.CopyLatestFrame(0, frameBuffer, this.frameGrabber.DefaultCopyTimeout);
        }

        public void CopyLatestFrame(int frameBufferIndex, FrameBuffer frameBuffer, int timeOut)
        {
            this.CopyFrame(ReadType.Latest, 0, frameBufferIndex, frameBuffer, false, timeOut);
        }

        public void CopyGrabbedFrame(int grabFrame, int frameBufferIndex, FrameBuffer frameBuffer, int timeOut)
        {
            // Only the grabbed read passes a grab frame number; the other copy methods pass 0.
            this.CopyFrame(ReadType.Grabbed, grabFrame, frameBufferIndex, frameBuffer, false, timeOut);
        }

        public void CopyLiveDisplayFrame(int frameBufferIndex, FrameBuffer frameBuffer, int timeOut)
        {
            // Same read as CopyLatestFrame except the liveDisplay flag passed to the grabber is
            // true.
            this.CopyFrame(ReadType.Latest, 0, frameBufferIndex, frameBuffer, true, timeOut);
        }

        private AcqSysException Translate(AcqSysInteropException e)
        {
            // The interop code is cast straight to the enum, so a code the enum does not name
            // shows as its number in the message.
            AcqSysErrorCode code = (AcqSysErrorCode)e.ErrorCode;
            string message = string.Format("Error on camera ({0}), code - {1}", this.cameraName, code);
            if (log.IsErrorEnabled)
            {
                log.Error(message, e);
            }
            return new AcqSysException(message, code, e);
        }
        #endregion

        #region Public Properties
        public FrameGrabber FrameGrabber
        {
            get { return this.frameGrabber; }
        }

        public bool IsOpen
        {
            // Needs both this camera's flag and the grabber to be open, so a grabber closed by any
            // other path makes this camera report closed.
            get { return this.open && this.frameGrabber.IsOpen; }
        }

        public string CameraName
        {
            get { return this.cameraName; }
        }

        public CameraType CameraType
        {
            get { return CameraType.Unknown; }
        }

        public uint CameraId
        {
            get { return this.cameraId; }
        }

        public bool IsLive
        {
            get { return this.isLive; }
        }

        public CameraMode Mode
        {
            get { return this.mode; }
        }

        public CameraModeCollection Modes
        {
            get { return this.modes; }
        }

        /// <summary>
        /// Size of one camera pixel, in pixels of the full frame.
        /// </summary>
        public double PixelSize
        {
            get { return 1.0; }
        }

        public double AcquireRate
        {
            // Zero when no mode is selected.
            get { return this.mode == null ? 0 : this.mode.DataRate; }
        }

        public double AcquirePixelSize
        {
            // Example: data scale X of 2 with pixel size 1.0 gives 2.0.
            get { return this.PixelSize * this.dataScale.X; }
        }

        public Window2D AcquireWindow
        {
            // Needs a selected mode. Example: a 1024 by 768 mode at scale 2 by 2 gives a 512 by
            // 384 window at 0,0; division is integer, so 1023 at scale 2 gives 511.
            get { return new Window2D(0, 0, this.mode.Width / this.dataScale.X, this.mode.Height / this.dataScale.Y); }
        }

        public IntPoint2D DataScale
        {
            get { return this.dataScale; }
            // Setting goes through SetMode with the current mode, so it validates, raises mode
            // events and reaches hardware only when open; with no mode selected it throws
            // ArgumentException.
            set { this.SetMode(this.mode, value.X, value.Y); }
        }

        public ICameraAoi Aoi
        {
            get { return this.aoi; }
        }

        public ICameraExposure Exposure
        {
            get { return this.exposure; }
        }

        public LiveDisplayController DisplayController
        {
            // The controller and window come from the grabber, so cameras built on the same
            // grabber see the same ones.
            get { return this.frameGrabber.DisplayController; }
        }

        public LiveDisplayWindow DisplayWindow
        {
            get { return this.frameGrabber.DisplayWindow; }
        }

        public IContinuousReader LiveReader
        {
            get { return this.liveReader; }
        }
        #endregion

        #region Events
        public event EventHandler Opening;
        public event EventHandler Opened;
        public event EventHandler Closing;
        public event EventHandler Closed;
        public event EventHandler<CameraModeChangedEventArgs> ModeChanging;
        public event EventHandler<CameraModeChangedEventArgs> ModeChanged;
        public event EventHandler<FrameCopiedEventArgs> FrameCopied;
        public event EventHandler<GrabFramesEventArgs> GrabStarted;

        private void OnEvent(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Class Fields
        private static readonly ILog log = LogManager.GetLogger(typeof(Camera));
        private readonly string cameraName;
        private readonly FrameGrabber frameGrabber;
        private readonly CameraModeCollection modes;
        private readonly CameraExposureController exposure;
        private readonly CameraAoiController aoi;
        private readonly ContinuousReader liveReader;
        private CameraMode mode;
        private IntPoint2D dataScale;
        private uint cameraId;
        /// <summary>
        /// This camera's own open flag; IsOpen also checks the grabber.
        /// </summary>
        private bool open;
        private bool isLive;
        #endregion
    }
}
