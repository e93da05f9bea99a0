/*
 * Turns drawing calls into events for a listener to render over a frame grabber's live display.
 * Two flags gate it: EnableDisplay initializes the display buffer first if needed, and clear,
 * shape and buffer drawing raise events only while enabled, otherwise the calls do nothing. Shapes
 * travel as two corner points plus a shape kind, and the default display size comes from the
 * grabber's device info.
 */
using System;
using System.Drawing;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Regions;
using Ellalin.Metrology.FrameGrabbing.Interop;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    /// <summary>
    /// The live display of one frame grabber: the overlay drawn over the live frame. It holds no
    /// window of its own; each drawing is announced through its event while the display buffer is
    /// initialized and the display enabled.
    /// </summary>
    public class LiveDisplayWindow : ILiveDisplayWindow
    {
        private readonly FrameGrabber frameGrabber;
        private bool bufferInitialized;
        /// <summary>
        /// enabled gates all drawing; bufferInitialized only decides whether EnableDisplay has to
        /// initialize first.
        /// </summary>
        private bool enabled;

        public LiveDisplayWindow(FrameGrabber frameGrabber)
        {
            this.frameGrabber = frameGrabber;
        }

        public void InitializeDisplayBuffer()
        {
            this.bufferInitialized = true;
            // Initialized is raised on every call, even when the buffer is already initialized.
            Raise(this.Initialized, EventArgs.Empty);
        }

        public void ReleaseDisplayBuffer()
        {
            // Disabling first means Disabled, when it fires, comes before Released.
            this.DisableDisplay();
            this.bufferInitialized = false;
            Raise(this.Released, EventArgs.Empty);
        }

        public void EnableDisplay()
        {
            if (!this.bufferInitialized)
            {
                this.InitializeDisplayBuffer();
            }
            // Enabled is raised on every call, even when already enabled, unlike Disabled which
            // fires only on a change.
            this.enabled = true;
            Raise(this.Enabled, EventArgs.Empty);
        }

        public void DisableDisplay()
        {
            if (this.enabled)
            {
                this.enabled = false;
                Raise(this.Disabled, EventArgs.Empty);
            }
        }

        public void Clear()
        {
            // Clears the whole frame of the current input mode, or an empty window when no size is
            // found.
            this.Clear(this.GetDisplaySize());
        }

        public void Clear(Window2D window)
        {
            if (this.enabled)
            {
                Raise(this.Cleared, new ClearedDisplayEventArgs(window));
            }
        }

        public void DrawPoint(int x, int y)
        {
            DrawShape(x, y, x, y, LiveDisplayWindowShape.Point);
        }

        public void DrawLine(int x1, int y1, int x2, int y2)
        {
            DrawShape(x1, y1, x2, y2, LiveDisplayWindowShape.Line);
        }

        public void DrawCircle(Window2D window)
        {
            // Corners are inclusive: a window at column 10, row 20, 5 wide and 4 high gives
            // corners 10,20 and 14,23.
            DrawShape(window.ColStart, window.RowStart, window.ColStart + window.Width - 1, window.RowStart + window.Height - 1, LiveDisplayWindowShape.Circle);
        }

        public void DrawRectangle(Window2D window)
        {
            DrawShape(window.ColStart, window.RowStart, window.ColStart + window.Width - 1, window.RowStart + window.Height - 1, LiveDisplayWindowShape.Rectangle);
        }

        public void DrawCrosshair(int x, int y)
        {
            Window2D size = this.GetDisplaySize();
            this.DrawCrosshair(x, y, size.Width, size.Height);
        }

        public void DrawCrosshair(int x, int y, int width, int height)
        {
            // Arms reach width and height on each side of the center: at 100,50 with 640 by 480
            // the corners are -540,-430 and 740,530, so the default size runs past the frame
            // edges.
            DrawShape(x - width, y - height, x + width, y + height, LiveDisplayWindowShape.Crosshair);
        }

        public void DrawArrow(int x1, int y1, int x2, int y2)
        {
            DrawShape(x1, y1, x2, y2, LiveDisplayWindowShape.Arrow);
        }

        public void DrawBuffer(Bitmap bmp)
        {
            // The bitmap is placed at the origin.
            this.DrawBuffer(0, 0, bmp);
        }

        public void DrawBuffer(int x, int y, Bitmap bmp)
        {
            if (this.enabled)
            {
                Raise(this.DisplayedBitmapBuffer, new DisplayedBitmapBufferEventArgs(x, y, bmp));
            }
        }

        public void DrawBuffer(Shape shape)
        {
            if (this.enabled)
            {
                Raise(this.DisplayedShapeBuffer, new DisplayedShapeBufferEventArgs(shape));
            }
        }

        public void DrawBuffer(RegionIdMatrix2D mask)
        {
            if (this.enabled)
            {
                // Masks are always placed at 0,0.
                Raise(this.DisplayedMaskBuffer, new DisplayedMaskBufferEventArgs(0, 0, mask));
            }
        }

        /// <summary>
        /// The display shows the frame of the camera currently open on the frame grabber.
        /// </summary>
        public Window2D GetDisplaySize()
        {
            AcqDevice device = this.frameGrabber.DeviceInfo;
            if (device != null)
            {
                // Takes the first input, in device order, whose mode list holds its current mode
                // id, and returns that mode's input width and height.
                foreach (InputDevice input in device.InputDevices)
                {
                    foreach (InputMode mode in input.InputModes)
                    {
                        if (mode.ModeId == input.CurrentModeId)
                        {
                            return new Window2D(0, 0, (int)mode.InputWidth, (int)mode.InputHeight);
                        }
                    }
                }
            }
            // Default window when there is no device info or no input lists its current mode.
            return new Window2D();
        }

        private void DrawShape(int x1, int y1, int x2, int y2, LiveDisplayWindowShape shape)
        {
            if (this.enabled)
            {
                Raise(this.DisplayedShape, new DisplayedShapeEventArgs(x1, y1, x2, y2, shape));
            }
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // The event is passed in as an argument, so the null check and the call use the same
            // delegate even if handlers change in between.
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler Initialized;
        public event EventHandler Released;
        public event EventHandler Enabled;
        public event EventHandler Disabled;
        public event EventHandler<ClearedDisplayEventArgs> Cleared;
        public event EventHandler<DisplayedShapeEventArgs> DisplayedShape;
        public event EventHandler<DisplayedBitmapBufferEventArgs> DisplayedBitmapBuffer;
        public event EventHandler<DisplayedShapeBufferEventArgs> DisplayedShapeBuffer;
        public event EventHandler<DisplayedMaskBufferEventArgs> DisplayedMaskBuffer;
    }
}
