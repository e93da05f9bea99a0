/*
 * Runs one background worker that copies the camera's latest live frame into a FrameBuffer and
 * raises IntensityAcquired, but only while there are subscribers, then waits out the rest of the
 * 1/FrameRate period. Start subscribes to camera events, creates the wait handles and launches the
 * worker, and Stop undoes all of this. On every frame the worker must pass two gates:
 * frames-available, which is open while the camera is open, and suspend. While it sits idle it
 * signals m_SuspendedEvent, so Suspend and camera_Closing can wait until the buffer is no longer
 * in use. Mode changes reallocate the buffer under objLock, and cameraChangeLock brackets a whole
 * camera switch.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common;
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
   /// <summary>
   ///  ContinuousReader captures camera images on a background thread at a rate of <see cref="FrameRate"/>.
   ///  Each image is raised as an IntensityAcquired event.
   ///  Capture is paused with Suspend() and continued with Resume().
   ///  
   ///  The frame buffer is set up from the camera's acquire window when capture starts
   ///  and again whenever the camera mode changes.
   /// </summary>
   [CLSCompliant(false)]
   public class ContinuousReader : IContinuousReader, IDisposable
   {
      public const Int32 DefaultFrameRate = 15;

      Thread m_Worker;
      /// <summary>
      /// Stop flag: 0 while running. Stop sets it to 1, which ends both worker loops at their next
      /// check; volatile so the worker thread sees the write.
      /// </summary>
      volatile Int32 m_DoneCount;
      /// <summary>
      /// Set while suspended; it also cuts the worker's pacing wait short, so a Suspend takes
      /// effect without waiting out the frame period.
      /// </summary>
      ManualResetEvent m_DelayEvent;
      /// <summary>
      /// Gate the worker waits on each frame: set means run, reset means suspended.
      /// </summary>
      ManualResetEvent m_SuspendEvent;
      /// <summary>
      /// Set by the worker whenever it sits at the top of its loop not using m_Buffer, and reset
      /// while it copies and raises the event.
      /// </summary>
      ManualResetEvent m_SuspendedEvent;
      /// <summary>
      /// Gate that camera_Closing resets and camera_Opened sets; the worker blocks here while it is
      /// reset.
      /// </summary>
      ManualResetEvent m_FramesAvailableEvent;
      Double m_FrameRate = DefaultFrameRate;
      /// <summary>
      /// Times each iteration's work, so the pacing wait covers only what remains of the frame
      /// period.
      /// </summary>
      Stopwatch m_BalanceTimer;
      Boolean isDisposed;
      object cameraChangeLock = new object();
      /// <summary>
      /// Set by ActiveCameraChanging and cleared by the worker once it holds cameraChangeLock
      /// again; while set, Suspend skips its wait and the worker drops out of its inner loop.
      /// </summary>
      Boolean cameraChanging;
      Boolean cameraWasSuspended;
      Boolean modeChangeSuspended;
      ICamera m_Camera;
      FrameBuffer m_Buffer;

      public event EventHandler<FrameCopiedEventArgs> IntensityAcquired;

      public Boolean IsReading
      {
         get
         {
            if (m_Worker == null) return false;
            else return true;
         }
      }

      public Boolean IsSuspended
      {
         get
         {
            if (m_Worker == null) return false;
            else return m_DelayEvent.WaitOne(0);
         }
      }

      public double FrameRate
      {
         get { return m_FrameRate; }
         set { m_FrameRate = value; }
      }

      public ICamera Camera
      {
         get { return m_Camera; }
      }

      /// <summary>
      /// Suspends intensity capture.          
      /// </summary>
      public void Suspend()
      {
         // force worker to suspend capture when ready.  
         // worker will signal that its suspended when its ready to be suspended (not waiting for frames)
         m_SuspendEvent.Reset();
         m_DelayEvent.Set();

         if (cameraChanging) return; // noboby to wait for, camera is changing

         // Returns at once if the worker is already idle at a gate; otherwise waits until it
         // finishes the current frame and reaches the top of its loop.
         m_SuspendedEvent.WaitOne(5000);  // worker signalling, suspended wait, can timeout if worker thread dies
      } 

      /// <summary>
      /// Resumes intensity capture.          
      /// </summary>
      public void Resume()
      {
         // The delay event is reset first so the resumed worker paces normally, then the gate it
         // is blocked on is opened.
         m_DelayEvent.Reset();
         m_SuspendEvent.Set();
      }

      /// <summary>
      /// sets up and starts camera image capture.
      /// </summary>
      /// <param name="camera">ICamera instance</param>
      public void Start(ICamera camera)
      {
         // Only one worker per reader: a second Start, or a null camera, is ignored without error.
         if (m_Worker != null) return;

         if (camera == null) return;

         m_Camera = camera;

        // follow camera mode changes and open/close state
         camera.ModeChanging += camera_ModeChanging;
         camera.ModeChanged += camera_ModeChanged;
         camera.Closing += camera_Closing;
         camera.Opened += camera_Opened;

         m_BalanceTimer = new Stopwatch();
         m_BalanceTimer.Start();
         m_DelayEvent = new ManualResetEvent(false);
         m_SuspendEvent = new ManualResetEvent(true);
         m_SuspendedEvent = new ManualResetEvent(false);
         // Starts open only if the camera is already open; otherwise the worker waits for
         // camera_Opened.
         m_FramesAvailableEvent = new ManualResetEvent(camera.IsOpen);
         m_DoneCount = 0;
         m_Worker = new Thread(IntensityReader);
         m_Worker.IsBackground = true;
         m_Worker.Priority = ThreadPriority.BelowNormal;  
         m_Worker.Name = "ContinuousReader";
         // The camera is passed as the thread state; IntensityReaderImp returns at once if it is
         // not an ICamera.
         m_Worker.Start(camera);
      }

      /// <summary>
      /// Stops camera image capture (if capture has been started).
      /// </summary>
      public void Stop()
      {
         if (m_Worker == null) return;

         if (m_Camera != null)
         {
            m_Camera.ModeChanging -= camera_ModeChanging;
            m_Camera.ModeChanged -= camera_ModeChanged;
            m_Camera.Closing -= camera_Closing;
            m_Camera.Opened -= camera_Opened;
         }

         // A suspended worker sits at m_SuspendEvent and would never see the stop flag, so it is
         // released first.
         if (m_DelayEvent.WaitOne(0)) Resume();

         // stop capture
         m_DoneCount = 1;
         // Gives the worker one second to leave its loops. If it is still blocked, for example at
         // m_FramesAvailableEvent while the camera is closed, it is aborted, and its finally block
         // still releases cameraChangeLock and frees the buffer.
         m_Worker.Join(1000);
         if (m_Worker.IsAlive)
         {
            m_Worker.Abort();
            m_Worker.Join();
         }
         
         m_Worker = null;
         m_BalanceTimer = null;
         m_DelayEvent.Close();
         m_SuspendEvent.Close();
         m_SuspendedEvent.Close();
         m_FramesAvailableEvent.Close();
         m_Camera = null;

         m_Buffer.Dispose();
         m_Buffer = null;
      }

      /// <summary>
      /// Sizes m_Buffer to the camera's acquire window at the current mode's element resolution;
      /// called by the worker at the start of each outer loop and by camera_ModeChanged.
      /// </summary>
      void SetupAcquireWindow()
      {
         // get current active camera context window
         Window2D camWin = m_Camera.AcquireWindow;

         // get data resolution and create a buffer for it
         ElementRes dataRes = m_Camera.Mode.GetElementResolution();
         if (Object.ReferenceEquals(m_Buffer, null)) m_Buffer = new FrameBuffer();
         // If this allocation comes out wider or taller than the acquire window, the check that
         // follows allocates it again with FrameAlign.None.
         m_Buffer.Reallocate(dataRes, camWin, 1);

         // test to see if the buffer diff from camera window
         if (m_Buffer.AllocatedWindow.Width > m_Camera.AcquireWindow.Width || m_Buffer.AllocatedWindow.Height > m_Camera.AcquireWindow.Height)
         {
            // if so reallocate it again with the FrameAlign flag
            m_Buffer.Reallocate(dataRes, camWin, FrameAlign.None, 1);
         }
      }

      void FreeAcquireWindow()
      {
         if (m_Buffer != null)
         {
            m_Buffer.Dispose();
         }
      }


      /// <summary>
      /// Copies the live display frame into m_Buffer.
      /// Retries up to 3 times on AcqSysException, then fills the buffer with zeroes.
      /// </summary>
      void CopyFramesManaged()     
      {

         // Passed as the copy timeout. Worked case: three AcqSysExceptions in a row raise @try to
         // 3, with a 1 s sleep after each, and a fourth failure takes the else branch, so at most
         // four attempts are made; any other exception type propagates to the caller.
         Int32 timeout = 20000;
         Int32 @try = 0;

         // Despite its name, retry becomes true once a copy succeeds, which ends the loop.
         var retry = false;
         while (!retry)
         {
            try
            {
               m_Camera.CopyLiveDisplayFrame(0, m_Buffer, timeout);
               retry = true;
            }

            catch (AcqSysException)
            {
               if (@try < 3)
               {
                  @try++;
                  Thread.Sleep(1000);
               }
               else
               {
                  // After the last failure the buffer is filled and the loop exits without
                  // rethrowing, so subscribers still receive a frame.
                  m_Buffer.Fill(0, m_Buffer, 0);
                  break;

               }

            }
         }
      }

      #region eventhandlers

      void camera_ModeChanging(object sender, CameraModeChangedEventArgs e)
      {
         // While capture is running, the worker is suspended so it makes no copy until
         // camera_ModeChanged has reallocated the buffer and resumed it.
         var worker = IsSuspended;
         modeChangeSuspended = !worker;
         if (modeChangeSuspended) Suspend();
         return;
      }

     void camera_ModeChanged(object sender, CameraModeChangedEventArgs e)
      {
         // Rebuilds m_Buffer for the new mode's window and resolution before copying can resume.
         lock (objLock)
         {
            SetupAcquireWindow();
         }

         if (modeChangeSuspended)
         {
            modeChangeSuspended = false;
            Resume();
         }
      }

      void camera_Closing(object sender, EventArgs e)
      {
         // prevent worker thread from attempting to get any more intensity frames.
         m_FramesAvailableEvent.Reset();

         // Closing goes ahead only after the worker reaches its idle point or 2 s pass, so a copy
         // in progress can finish first.
         m_SuspendedEvent.WaitOne(2000);
         return;
      }

      void camera_Opened(object sender, EventArgs e)
      {
         m_FramesAvailableEvent.Set();
      }

      /// <summary>
      /// Sets cameraChanging so the worker leaves its inner loop on its next frame that has a
      /// subscriber, and resumes a suspended worker first so it can get past the suspend gate.
      /// Entering cameraChangeLock then blocks until the worker's finally block releases it, and
      /// the lock stays held until ActiveCameraChanged. A reader that was running is then
      /// suspended, and Suspend returns without waiting because cameraChanging is set.
      /// </summary>
      void ActiveCameraChanging(object sender, EventArgs e)
      {
         cameraChanging = true;

         // save suspended state
         Boolean wasSuspended = IsSuspended;
         cameraWasSuspended = wasSuspended;

         // if suspended, resume
         if (wasSuspended) Resume();

         // prevent worker thread from switching to new camera until current camera is not busy.
         Monitor.Enter(cameraChangeLock);

         // if not suspended before, suspend now.
         if (!wasSuspended) Suspend();
     }

      /// <summary>
      /// Handles ActiveCameraChanged event.  
      /// </summary>
      void ActiveCameraChanged(object sender, EventArgs e)
      {
         // re-open
         Monitor.Exit(cameraChangeLock);

         // restore suspended state
         if (cameraWasSuspended) Suspend();
         else Resume();
      }

      #endregion


      #region worker thread

      void IntensityReader(object state)
      {
         try
         {
            // Any exception from the worker stops here, so the thread ends quietly.
            IntensityReaderImp(state);
         }
         catch (Exception ) 
         {
         }

      }

      /// <summary>
      /// Static, so shared by every ContinuousReader; it keeps frame copies and mode-change
      /// reallocation from overlapping.
      /// </summary>
      static System.Object objLock = new System.Object();

      /// <summary>
      /// Outer loop: take cameraChangeLock, set up the buffer and run the inner frame loop. That
      /// loop is left on stop or on a camera change, after which the finally block frees the buffer
      /// and waits for any camera switch to finish before setting up again.
      /// </summary>
      void IntensityReaderImp(object state)
      {
         try
         {
            while (m_DoneCount == 0)
            {

               var camera = state as ICamera;
               if (camera == null) return; // cant reenter

 
               // Held for the whole inner loop; ActiveCameraChanging blocks on this lock until the
               // worker lets go in its finally block.
               Monitor.Enter(cameraChangeLock);
               cameraChanging = false;

               try
               {
                  // Start. not changing
                  SetupAcquireWindow();
 
                  while (m_DoneCount == 0)
                  {
                     // Signal to suspend request that worker has stopped and no m_Buffer is being used.
                     m_SuspendedEvent.Set();

                     // wait until frames are available
                     m_FramesAvailableEvent.WaitOne();
                     // wait while suspended
                     m_SuspendEvent.WaitOne();
                     // Working signal to suspend request,
                     m_SuspendedEvent.Reset();
                     // a suspend that arrived after the gate sends the worker back to idle
                     if (!m_SuspendEvent.WaitOne(0)) continue;
                     // a pending camera switch ends the inner loop
                     if (cameraChanging) break;


                     // image frame available, ready to process it       
                     // start timing the balance sleep after acquisition
                     m_BalanceTimer.Reset();
                     m_BalanceTimer.Start();

                     // The delegate is read once, so the null check and the call see the same
                     // subscribers; with none, no copy is made and the loop only paces.
                     EventHandler<FrameCopiedEventArgs> intensityFrame = IntensityAcquired;
                     if (intensityFrame != null)
                     {
                        // there is a subscriber, copy the acquire frame each iteration (for time-based event)
                        try
                        {
                           // A pending camera switch ends the inner loop here, before the buffer
                           // is touched.
                           if (cameraChanging) break;

                           lock (objLock)
                           {
                              CopyFramesManaged();
                           }
                        }

                        catch (AcqSysException)
                        {
                        }

                        // raise intensity frame event
                        FrameCopiedEventArgs args = new FrameCopiedEventArgs(m_Buffer, 0, ReadType.Latest);
                        if (intensityFrame != null) intensityFrame(this, args);
                     }

                     // Worked example at the default 15 fps: 1000 / 15 is about 66.7 ms, so if the
                     // copy and the event took 40 ms the worker waits 26 ms. Work longer than the
                     // period gives no wait, and Suspend sets m_DelayEvent, which ends the wait
                     // early.
                     Int32 delay = (Int32)((1000 / m_FrameRate) - m_BalanceTimer.ElapsedMilliseconds);
                     if (m_DoneCount == 0 && delay > 0)
                        m_DelayEvent.WaitOne(delay);
                  }

               }
               finally
               {
                  // balance EnterLock
                  Monitor.Exit(cameraChangeLock);
                  FreeAcquireWindow();

                  // Entering and then leaving blocks until a camera switch that holds the lock has
                  // finished, before the outer loop sets up the buffer again.
                  Monitor.Enter(cameraChangeLock);
                  Monitor.Exit(cameraChangeLock);
               }
            }
         }
         catch (ThreadAbortException)
         {
         }
      }

      #endregion

      #region IDispoable

      protected virtual void Dispose(Boolean disposeManagedResources)
      {
         // Cleanup runs once under a lock on this; the finalizer passes false, so Stop runs only
         // from an explicit Dispose.
         lock (this)
         {
            // Do cleanup only once.
            if (!isDisposed)
            {
               if (disposeManagedResources)
               {
                  Stop();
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
      ~ContinuousReader()
      {
         Dispose(false);
      }

      #endregion
   }
}
