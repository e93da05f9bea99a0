/*
 * Copies frames from a camera into its own FrameBuffer at Rate frames per second on a dedicated
 * background thread. The constructor starts that thread, which blocks until Start is called.
 * SetCamera must supply the camera and size the buffer before Start, because the capture loop uses
 * both. Start and Stop flip a pair of events: startEvent lets the thread enter the capture loop,
 * and stoppedEvent ends the loop's wait between frames. Dispose interrupts the thread and releases
 * the buffer and events.
 */
using System;
using System.Linq;
using Ellalin.Metrology.Analysis.Interop;
using System.Threading;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
   public class CaptureService : IDisposable
   {
      private static readonly ILog log = LogManager.GetLogger(typeof(CaptureService));
      public const Single DefaultCaptureRate = 10;

      Boolean isDisposed;
      ICamera serviceCamera;
      Single rate;
      FrameBuffer buffer;
      Thread captureThread;
      ManualResetEvent startEvent;
      ManualResetEvent stoppedEvent;

      public CaptureService()
      {
         rate = DefaultCaptureRate;
         startEvent = new ManualResetEvent(false);
         // Starts set, matching the initial stopped state.
         stoppedEvent = new ManualResetEvent(true);

         ThreadStart ts = new ThreadStart(RunCaptureThread);
         captureThread = new Thread(ts);
         captureThread.Name = "CaptureService";
         captureThread.IsBackground = true;
         captureThread.Start();
      }

      public void Start()
      {
         // The stop signal is cleared before the start gate opens; otherwise the first wait
         // between frames would see it set and end the loop after one frame.
         stoppedEvent.Reset();
         startEvent.Set();
      }

      public void Stop()
      {
         // The start gate is closed first, so once the stop signal ends the capture loop the
         // thread blocks at startEvent again.
         startEvent.Reset();
         stoppedEvent.Set();
      }

      [CLSCompliant(false)]
      public void SetCamera(ICamera camera)
      {
         serviceCamera = camera;

         // The buffer covers the whole mode frame from (0, 0) at the mode's data resolution.
         var requestWindow = new Window2D(0, 0, serviceCamera.Mode.Width, serviceCamera.Mode.Height);
         var requestResolution = (ElementRes)serviceCamera.Mode.DataResolution;
         if (buffer != null) buffer.Dispose();
         buffer = new FrameBuffer();
         buffer.Reallocate(requestResolution, requestWindow, 1);
      }

      /// <summary>
      /// Each time startEvent is set, runs one capture loop until Stop. An Interrupt from Dispose
      /// surfaces as ThreadInterruptedException at a blocking wait and ends the thread quietly; any
      /// other exception is logged and also ends it, after which no further capture runs.
      /// </summary>
      void RunCaptureThread()
      {
         // basic exception handling 
         try
         { while (true) { startEvent.WaitOne(); ContinousCapture() ; } }
         catch (ThreadInterruptedException) { }
         catch (Exception e )
         {
            log.Error("Error RunCaptureThread QueueUserWorkItem", e);
         }
      }

      void ContinousCapture()
      {
         // A new timer for each run, used to measure each copy for pacing.
         HighResolutionTimer captureTimer = new HighResolutionTimer();
         captureTimer.Start();
         do
         {
            Double startTime = captureTimer.ElapsedMilliseconds;
            serviceCamera.CopyBufferFrame(0, buffer);
            log.Debug("Capture " + captureTimer.ElapsedSeconds);

            Double elapsedMilliseconds = captureTimer.ElapsedMilliseconds - startTime;
            // Worked example at the default rate of 10: the period is 1000 / 10 = 100 ms, so a 30
            // ms copy gives a 70 ms wait, and a copy over 100 ms gives 0, so the next copy starts
            // at once.
            Int32 pause = Convert.ToInt32(Math.Max(1000 / rate - elapsedMilliseconds, 0));
            // Returns true as soon as Stop sets stoppedEvent, which ends the loop without waiting
            // out the pause.
            bool stopLoop = stoppedEvent.WaitOne(pause, false);
            if (stopLoop) break;
         }
         while (true);
      }

      #region Properties

      [CLSCompliant(false)]
      public ICamera Camera
      {
         get { return serviceCamera; }
      }

      public Single Rate
      {
         get { return rate; }
         // Read by the loop on every frame, so a change applies from the next pause.
         set { rate = value; }
      }

      #endregion

      #region IDisposable

      /// <summary>
      /// <para>
      /// Releases resources.
      /// </para>
      /// </summary>
      /// <param name="disposeManagedResources">
      /// <para>
      /// Pass true from the Dispose method, and pass false from the destructor.
      /// </para>
      /// <para>
      /// When true, <c>Dispose</c> is being called by a client's code, and it is
      /// therefore safe for us to dispose of managed resources.  
      /// </para>
      /// <para>
      /// When false, the destructor is running (most likely due to garbage collection),
      /// and we should not dispose of managed resources (they might have already been
      /// collected, or might be collected concurrently in a free-threaded scenario.)
      /// </para>
      /// </param>
      /// <remarks>
      /// This method is <c>protected</c> and <c>virtual</c> (<c>Overridable</c> in Visual Basic) to
      /// allow inheritors to override this method with their own resource cleanup code, plus
      /// code to free unmanaged resource(s) that the inheritor adds.  (When overriding such
      /// a method, however, the inheritor should still call the base class's implementation to
      /// release resources allocated by the base class.)
      /// </remarks>
      protected virtual void Dispose(Boolean disposeManagedResources)
      {
         // Cleanup runs once; the finalizer passes false, so the thread, buffer and handles are
         // released only by an explicit Dispose.
         lock (this)
         {
            // Do cleanup only once.
            if (!isDisposed)
            {
               if (disposeManagedResources)
               {
                  // Raises ThreadInterruptedException in the capture thread at its current or next
                  // blocking wait, which RunCaptureThread catches to end the thread.
                  Stop();
                  captureThread.Interrupt();
                  captureThread.Join();
                  captureThread = null;
                  if (buffer != null)
                  {
                     buffer.Dispose();
                     buffer = null;
                  }
                  startEvent.Close();
                  stoppedEvent.Close();
               }
               isDisposed = true;
            }
         }
      }

      /// <summary>
      /// Performs application-defined tasks associated with freeing, releasing, or 
      /// resetting unmanaged resources.
      /// </summary>
      public void Dispose()
      {
         // Dispose of managed resources.
         Dispose(true);

         // Since the Dispose was called explicitly, we don't want to run the finalizer again, and
         // we want to be considered for garbage collection now.
         System.GC.SuppressFinalize(this);
      }

      /// <summary>
      /// <para>
      /// The destructor.  This will only be called during garbage collection.
      /// </para>
      /// </summary>
      ~CaptureService()
      {
         Dispose(false);
      }
      #endregion
   }
}
