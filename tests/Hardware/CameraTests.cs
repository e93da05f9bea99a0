/*
 * Drives the camera of the shared sample hardware through grabbing, frame copies, the capture
 * service, the continuous reader, the live display overlay and error paths. Frames carry a pattern
 * in which the pixel at indices a and b holds (a + b) modulo 4096, and the asserts check that
 * content and the frame size. Tests open the camera they grab from and close it at the end. One
 * test builds its own hardware so that shutting it down leaves the shared instance alone.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.FrameGrabbing;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// Grabbing frames through the acquisition system and camera of the sample hardware (the
    /// frame grabber stand-in delivers a test pattern of the mode's size).
    /// </summary>
    public class CameraTests : IClassFixture<SampleHardware>
    {
        private readonly InstrumentHardware hardware;

        public CameraTests(SampleHardware sample)
        {
            hardware = sample.Hardware;
        }

        [Fact]
        public void GrabsFramesOfTheSelectedModeScaleAndExposure()
        {
            {
                ICamera camera = hardware.AcquisitionSystem.Cameras[0];
                camera.Open();
                // A factor of 2 as the second argument halves the width: 640x240 yields frames of
                // 320 by 240 and an acquire window 320 wide.
                camera.SetMode("640x240", 2, 1);
                camera.Exposure.ShutterSpeed = 250;
                camera.GrabFrames(2);

                using (FrameBuffer buffer = new FrameBuffer())
                {
                    // Frame indices start at 0, so 1 is the second of the two frames grabbed
                    // above.
                    camera.CopyGrabbedFrame(1, 0, buffer, 1000);

                    Assert.Equal(320, buffer.Width);
                    Assert.Equal(240, buffer.Height);
                    // Pattern check: pixel 7, 5 holds 7 + 5 = 12.
                    Assert.Equal(7 + 5, buffer[0, 7, 5]);
                }
                Assert.Equal(250, camera.Exposure.ShutterSpeed);
                Assert.Equal(120.0, camera.AcquireRate);
                Assert.Equal(320, camera.AcquireWindow.Width);
                camera.Close();
            }
        }

        [Fact]
        public void CaptureServiceAndContinuousReaderDeliverFrames()
        {
            using (CaptureService capture = new CaptureService())
            {
                ICamera camera = hardware.AcquisitionSystem.Cameras[0];
                camera.Open();
                camera.SetMode("640x480", 1, 1);
                int captured = 0;
                // Counted with Interlocked because the event may be raised on another thread.
                camera.FrameCopied += (s, e) => Interlocked.Increment(ref captured);
                capture.Rate = 100;
                capture.SetCamera(camera);
                capture.Start();

                int intensities = 0;
                int corner = -1;
                using (ManualResetEvent acquired = new ManualResetEvent(false))
                {
                    camera.LiveReader.IntensityAcquired += (s, e) =>
                    {
                        corner = e.FrameBuffer[0, 479, 639];
                        Interlocked.Increment(ref intensities);
                        acquired.Set();
                    };
                    camera.LiveReader.Start(camera);
                    // Waits up to five seconds for the first live frame.
                    Assert.True(acquired.WaitOne(5000));
                }
                capture.Stop();
                camera.LiveReader.Stop();

                Assert.True(captured > 0);
                // The corner pixel holds 479 + 639 = 1118, which is below 4096, so the modulo
                // leaves it unchanged.
                Assert.Equal((479 + 639) % 4096, corner);
                camera.Close();
            }
        }

        [Fact]
        public void ContinuousReaderFollowsAModeChangeMadeWhileSuspended()
        {
            ICamera camera = hardware.AcquisitionSystem.Cameras[0];
            camera.Open();
            camera.SetMode("640x480", 1, 1);
            int height = 0;
            using (ContinuousReader reader = new ContinuousReader())
            using (AutoResetEvent acquired = new AutoResetEvent(false))
            {
                reader.IntensityAcquired += (s, e) =>
                {
                    height = e.FrameBuffer.Height;
                    acquired.Set();
                };
                reader.Start(camera);
                Assert.True(acquired.WaitOne(5000));
                // The mode is changed while the reader is suspended; the next frame after Resume
                // must have the new height.
                reader.Suspend();
                camera.SetMode("640x240", 1, 1);
                // Drops a signal from a frame that arrived before Suspend took effect, so the wait
                // below only sees a frame read after Resume.
                acquired.Reset();
                reader.Resume();
                Assert.True(acquired.WaitOne(5000));
                reader.Stop();
            }
            camera.Close();

            Assert.Equal(240, height);
        }

        [Fact]
        public void AcquisitionSystemInitializedAgainAfterShutdownGrabsWithItsNewCamera()
        {
            // Separate hardware, disposed at the end, so the Shutdown calls do not touch the
            // shared instance.
            using (InstrumentHardware other = HardwareTestConfig.Make())
            {
                IAcquisitionSystem system = other.AcquisitionSystem;
                system.Initialize();
                system.Shutdown();
                system.Initialize();

                // After Shutdown and a second Initialize, the system must list exactly one camera,
                // and that camera can still grab.
                ICamera camera = Assert.Single(system.Cameras);
                camera.Open();
                camera.GrabFrames(1);
                camera.Close();
                system.Shutdown();
            }
        }

        [Fact]
        public void LiveDisplayRaisesTheOverlayOnlyWhileEnabled()
        {
            ICamera camera = hardware.AcquisitionSystem.Cameras[0];
            camera.Open();
            camera.SetMode("640x240", 1, 1);
            LiveDisplayController display = camera.DisplayController;
            List<DisplayedShapeEventArgs> shapes = new List<DisplayedShapeEventArgs>();
            List<Window2D> cleared = new List<Window2D>();
            display.DisplayWindows[0].DisplayedShape += (s, e) => shapes.Add(e);
            display.DisplayWindows[0].Cleared += (s, e) => cleared.Add(e.Window);

            // Drawn before EnableDisplay, so it must raise no shape event.
            display.DrawLine(1, 2, 3, 4);
            display.EnableDisplay();
            display.DrawLine(1, 2, 3, 4);
            // The crosshair spans the full mode size in both directions: x 100 gives 100 - 640 =
            // -540 and 100 + 640 = 740, and y 50 gives 50 - 240 = -190 and 50 + 240 = 290.
            display.DrawCrosshair(100, 50);
            display.Clear();
            display.DisableDisplay();
            display.DrawLine(1, 2, 3, 4);
            // Clear after DisableDisplay must raise no Cleared event, so only the earlier clear of
            // the 640 by 240 window is recorded.
            display.Clear();
            camera.Close();

            Assert.Equal(2, shapes.Count);
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { shapes[0].X1, shapes[0].Y1, shapes[0].X2, shapes[0].Y2 });
            Assert.Equal(LiveDisplayWindowShape.Line, shapes[0].Shape);
            Assert.Equal(new[] { -540, -190, 740, 290 }, new[] { shapes[1].X1, shapes[1].Y1, shapes[1].X2, shapes[1].Y2 });
            Assert.Equal(LiveDisplayWindowShape.Crosshair, shapes[1].Shape);
            Assert.Equal(new[] { new Window2D(0, 0, 640, 240) }, cleared);
        }

        [Fact]
        public void CopyingFromAClosedCameraFails()
        {
            using (FrameBuffer buffer = new FrameBuffer())
            {
                ICamera camera = hardware.AcquisitionSystem.Cameras[0];

                // This test never opens the camera, so the copy reports DeviceNotOpen.
                AcqSysException e = Assert.Throws<AcqSysException>(() => camera.CopyLatestFrame(buffer));
                Assert.Equal(AcqSysErrorCode.DeviceNotOpen, e.ErrorCode);
                // Close on a camera that was not opened is expected not to throw.
                camera.Close();
            }
        }

        [Fact]
        public void CopyingAFrameThatWasNotGrabbedFails()
        {
            using (FrameBuffer buffer = new FrameBuffer())
            {
                ICamera camera = hardware.AcquisitionSystem.Cameras[0];
                camera.Open();
                camera.GrabFrames(1);

                // Only frame 0 exists after grabbing one frame, so asking for frame 1 times out
                // after the given 100 rather than failing at once.
                AcqSysException e = Assert.Throws<AcqSysException>(() => camera.CopyGrabbedFrame(1, 0, buffer, 100));
                Assert.Equal(AcqSysErrorCode.DeviceTimeout, e.ErrorCode);
                camera.Close();
            }
        }

        [Fact]
        public void RefusesAModeOfAnotherCamera()
        {
            {
                ICamera camera = hardware.AcquisitionSystem.Cameras[0];

                // A default-constructed mode is not one of this camera's modes and is refused.
                Assert.Throws<ArgumentException>(() => camera.SetMode(new CameraMode(), 1, 1));
                // An unknown mode name returns null rather than throwing.
                Assert.Null(camera.GetMode("1024x1024"));
                camera.Close();
            }
        }
    }
}
