using System;

using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

// Wrappers
using Ellalin.Metrology.FrameGrabbing.Interop;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
	/// <summary>
    /// Interface implemented by camera implementations.
	/// </summary>
    [CLSCompliant(false)]
    public interface ICamera : Ellalin.Metrology.Instrument.Interfaces.Component.IHardwareDevice
    {
        /// <summary>
        /// Returns the owning frame grabber object.
        /// </summary>
        FrameGrabber FrameGrabber { get; }

        /// <summary>
        /// True if camera is open, otherwise false.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Instrument Name
        /// </summary>
        string CameraName { get; }

        /// <summary>
        /// Camera/Device Type
        /// </summary>
        CameraType CameraType { get; }

        /// <summary>
        /// Instrument ID
        /// </summary>
        UInt32 CameraId { get; }

        /// <summary>
        /// True if live, otherwise false.
        /// </summary>
        bool IsLive { get; }

        /// <summary>
        /// This class is used to configure the behavior of the acquisition of each field of
        /// video. Small changes to the input signals can have big consequences on the data
        /// being acquired and displayed.  This class is read-only and provided for informational
        /// purposes only.  To change the mode, use the SetMode method.
        /// </summary>
        CameraMode Mode { get; }

        /// <summary>
        /// Camera Modes Supported
        /// </summary>
        CameraModeCollection Modes { get; }

        /// <summary>
        /// Get Pixel Size
        /// </summary>
        double PixelSize { get; }

        /// <summary>
        /// Acquire Frame Rate
        /// </summary>
        double AcquireRate { get; }

        /// <summary>
        /// Acquire Pixel Size
        /// </summary>
        double AcquirePixelSize { get; }

        /// <summary>
        /// Acquire Window
        /// </summary>
        Window2D AcquireWindow { get; }

        /// <summary>
        /// Frame data decimation (Resolution) in fractional Field of View terms (i.e. Not degrees or mm).
        /// </summary>
        IntPoint2D DataScale { get; set; }


        /// <summary>
        /// Exposes methods to control the Area Of Interest (AOI) i.e.
        /// offset and total area of pixels for captured images.
        /// </summary>
        ICameraAoi Aoi { get; }

        /// <summary>
        /// Controls exposure-related aspects of captured images, such
        /// as shutter speed.
        /// </summary>
        ICameraExposure Exposure { get; }

        /// <summary>
        /// Display Controller
        /// </summary>
        LiveDisplayController DisplayController { get; }

        /// <summary>
        /// Live Display Window
        /// </summary>
        LiveDisplayWindow DisplayWindow { get; }

        /// <summary>
        /// Continuous reader for intensity.
        /// </summary>
        [CLSCompliant(false)]
        IContinuousReader LiveReader { get; }

        /// <summary>
        /// Open Camera
        /// </summary>
        void Open();

        /// <summary>
        /// Close Camera
        /// </summary>
        void Close();

        /// <summary>
        /// Set Camera Mode (using image width/height for scaling)
        /// </summary>
        /// <param name="modeId">Mode ID</param>
        /// <param name="scaleX">Camera Data Sample</param>
        /// <param name="scaleY">Camera Data Line</param>
        void SetMode(uint modeId, int scaleX, int scaleY);

        /// <summary>
        /// Set Camera Mode (using image width/height for scaling)
        /// </summary>
        /// <param name="modeName">Mode Name</param>
        /// <param name="scaleX">Camera Data Sample</param>
        /// <param name="scaleY">Camera Data Line</param>
        void SetMode(string modeName, int scaleX, int scaleY);

        /// <summary>
        /// Set Camera Mode (using image width/height for scaling)
        /// </summary>
        /// <param name="mode">Camera Mode</param>
        /// <param name="scaleX">Camera Data Sample</param>
        /// <param name="scaleY">Camera Data Line</param>
        void SetMode(CameraMode mode, int scaleX, int scaleY);

        /// <summary>
        /// Set Camera Mode (using image width/height for scaling)
        /// </summary>
        /// <param name="mode">Camera Mode</param>
        /// <param name="scaleX">Camera Data Sample</param>
        /// <param name="scaleY">Camera Data Line</param>
        /// <param name="forceMode">Send Mode Command Regardless Of Current State</param>
        void SetMode(CameraMode mode, int scaleX, int scaleY, bool forceMode);

        /// <summary>
        /// Get Camera Mode
        /// </summary>
        /// <param name="modeId">Mode Id</param>
        CameraMode GetMode(uint modeId);

        /// <summary>
        /// Get Camera Mode
        /// </summary>
        /// <param name="modeName">Mode Name</param>
        CameraMode GetMode(string modeName);

        /// <summary>
        /// Set Live Mode
        /// </summary>
        /// <param name="live">True Or False</param>
        void SetLive(bool live);

        /// <summary>
        /// Grab the specified number of frames (synchronous, blocking).
        /// </summary>
        /// <remarks>This method will block execution on the current thread until the specified operation is complete.</remarks>
        /// <param name="frames">Number Of Frames</param>
        void GrabFrames(int frames);

        /// <summary>
        /// Grab the specified number of frames (synchronous, blocking).
        /// </summary>
        /// <remarks>This method will block execution on the current thread until the specified operation is complete.</remarks>
        /// <param name="frames">Number Of Frames</param>
        /// <param name="wait">Time To Wait In Secs</param>
        void GrabFrames(int frames, uint wait);

        /// <summary>
        /// Set Camera Trigger
        /// </summary>
        /// <param name="trigger">Trigger Type</param>
        void SetTrigger(TriggerType trigger);

        /// <summary>
        /// Abort Grab Frame Operation
        /// </summary>
        void GrabAbort();

	    /// <summary>
        /// This is the fundamental way to copy a frame of intensity data.  The exact frame
        /// to be copied is specified by using a ReadType field.
        /// <para>If the ReadType is Grabbed, then the grabFrame parameter should contain either
        /// a grab frame number or -1. Passing in -1 will cause 
        /// the next grabbed frame copy operation to pull a frame from the hardware. Any other grab
        /// index will return the associated frame from the on-board memory.</para>
        /// <para>If the ReadType is Displayed, then the displayFrame parameter should contain
        /// either a live display frame number or -1. Passing in -1 will cause the 
        /// next live display copy operation to result in the next hardware frame being displayed.
        /// Any other live display index will return the associated frame from the on-board
        /// memory.</para>
        /// <para>In both ReadType modes, the frameBufferIndex represents which frame buffer
        /// to copy data into.  Specifying the 'Latest' FrameBufferFrameIndex will use the the next
        /// frame buffer to copy data into.  Any viable index will replace the appropriate frame
        /// buffer with the new data.  However, this method is written to not allow copying into
        /// the frame buffer that was last used.  An attempt to do so will cause and exception of type
        /// ArgumentException to be raised.</para>
        /// </summary>
        /// <param name="type">Read Type</param>
        /// <param name="grabFrame">Grab Frame</param>
        /// <param name="frameBufferIndex">FrameBuffer Frame Index</param>
        /// <param name="frameBuffer">Frame Buffer</param>
        /// <param name="liveDisplay">Live Display Frame</param>
        /// <param name="timeOut">Time Out To Wait In Microseconds</param>
        void CopyFrame(ReadType type, int grabFrame, int frameBufferIndex, FrameBuffer frameBuffer, bool liveDisplay, int timeOut);

        /// <summary>
        /// Copies the data from a buffer frame into the specified
        /// frame buffer.
        /// </summary>
        /// <param name="frameBufferIndex">The frame buffer
        /// index to copy into.</param>
        /// <param name="frameBuffer">The frame buffer to copy
        /// into.</param>
        void CopyBufferFrame(int frameBufferIndex, FrameBuffer frameBuffer);

        /// <summary>
        /// Copies the data from a buffer frame into the specified
        /// frame buffer.
        /// </summary>
        /// <param name="frameBufferIndex">The frame buffer
        /// index to copy into.</param>
        /// <param name="frameBuffer">The frame buffer to copy
        /// into.</param>
        /// <param name="timeOut">The time out period of the
        /// copy operation, in microseconds.</param>
        void CopyBufferFrame(int frameBufferIndex, FrameBuffer frameBuffer, int timeOut);

        /// <summary>
        /// This is convenient way to copy the latest intensity data.  The latest data is represented
        /// by the most recently acquired frame *OR* the acquired frame that is currently being
        /// displayed.  Note that the latest data is stil subject to Area Of Interest (AOI) and
        /// crop situations.
        /// 
        /// <para>Using this method will copy the 'latest' frame of data into the next frame buffer.</para>
        /// </summary>
        /// <param name="frameBuffer">Frame Buffer</param>
        void CopyLatestFrame(FrameBuffer frameBuffer);

        /// <summary>
        /// This is convenient way to copy the latest intensity data.  The latest data is represented
        /// by the most recently acquired frame *OR* the acquired frame that is currently being
        /// displayed.  Note that the latest data is stil subject to Area Of Interest (AOI) and
        /// crop situations.
        /// 
        /// <para>Using this method will copy the 'latest' frame of data into the specified frame buffer index.</para>
        /// </summary>
        /// <param name="frameBufferIndex">Frame Buffer Index</param>
        /// <param name="frameBuffer">Frame Buffer</param>
        /// <param name="timeOut">Time Out To Wait In Microseconds</param>
        void CopyLatestFrame(int frameBufferIndex, FrameBuffer frameBuffer, int timeOut);

        /// <summary>
        /// Copies the frame data of the specified grabbed frame into the specified
        /// frame buffer.
        /// </summary>
        /// <param name="grabFrame">The index (zero based) of a valid
        /// grabbed frame (held in the camera's internal frame queue).</param>
        /// <param name="frameBufferIndex">The index of the frame buffer
        /// to hold the copied frame.</param>
        /// <param name="frameBuffer">The frame buffer to copy into.</param>
        /// <param name="timeOut">The time out period of the copy
        /// operation, in microseconds.</param>
        void CopyGrabbedFrame(int grabFrame, int frameBufferIndex, FrameBuffer frameBuffer, int timeOut);

        /// <summary>
        /// Copies the frame data of the most recently displayed frame
        /// into the specified frame buffer.
        /// </summary>
        /// <param name="frameBufferIndex">The index of the frame buffer
        /// to hold the copied frame.</param>
        /// <param name="frameBuffer">The frame buffer to copy into.</param>
        /// <param name="timeOut">The time out period of the copy
        /// operation, in microseconds.</param>
        void CopyLiveDisplayFrame(int frameBufferIndex, FrameBuffer frameBuffer, int timeOut);

        /// <summary>
        /// Camera Opening Event.
        /// </summary>
        event EventHandler Opening;

        /// <summary>
        /// Camera Opened Event.
        /// </summary>
        event EventHandler Opened;

        /// <summary>
        /// Camera Closing Event.
        /// </summary>
        event EventHandler Closing;

        /// <summary>
        /// Camera Closed Event.
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        /// Camera Mode Changing Event.
        /// </summary>
        event EventHandler<CameraModeChangedEventArgs> ModeChanging;

        /// <summary>
        /// Camera Mode Changed Event.
        /// </summary>
        event EventHandler<CameraModeChangedEventArgs> ModeChanged;

        /// <summary>
        /// Frame Copied Event.
        /// </summary>
        event EventHandler<FrameCopiedEventArgs> FrameCopied;

        /// <summary>
        /// A new asynchronous frame grab operation was started.
        /// </summary>
        event EventHandler<GrabFramesEventArgs> GrabStarted;
    }

    /// <summary>
    /// Controls exposure-related aspects of captured images.
    /// </summary>
    public interface ICameraExposure
    {
        /// <summary>
        /// Gets or sets the shutter speed in seconds.
        /// </summary>
        double ShutterSpeed { get; set; }
    }


    /// <summary>
    /// This class provides properties and methods for configuring and running a continuous read operation.
    /// </summary>
    /// <remarks>The class is a managed wrapper for the AcqControllerIntensityReader class and the
    /// AcqControllerIntensityReader interface in the Image Acquisition module.</remarks>
    [CLSCompliant(false)]
    public interface IContinuousReader
    {
        /// <summary>
        /// Gets the camera to read from.
        /// </summary>
        ICamera Camera { get; }

        /// <summary>
        /// Gets or sets the rate of continuous reads.
        /// </summary>
        double FrameRate { get; set; }

        /// <summary>
        /// Gets a value indicating whether the reader is active.
        /// </summary>
        bool IsReading { get; }

        /// <summary>
        /// Gets a value indicating whether the reader has been temporarily suspended.
        /// </summary>
        bool IsSuspended { get; }

        /// <summary>
        /// Starts the read process.
        /// </summary>
        /// <param name="camera">The camera to read from.</param>
        void Start(ICamera camera);

        /// <summary>
        /// Stops the read process.
        /// </summary>
        void Stop();

        /// <summary>
        /// Pauses the reads.
        /// </summary>
        void Suspend();

        /// <summary>
        /// Resumes the reading.  If a read was in process when Suspend() was called, it will continue.
        /// </summary>
        void Resume();

        /// <summary>
        /// Occurs when the read of intensity data completes.
        /// </summary>
        event EventHandler<FrameCopiedEventArgs> IntensityAcquired;
    }
}
