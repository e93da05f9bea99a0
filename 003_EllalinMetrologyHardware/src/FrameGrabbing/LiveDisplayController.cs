using System;
using System.Collections.Generic;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Regions;
using Ellalin.Metrology.Common;
using System.Drawing;


namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    /// <summary>
    /// Controls the live display.
    /// </summary>
    public class LiveDisplayController : ConfigurableMbrObject
    {
        List<ILiveDisplayWindow> displayWindows;
        ReadOnlyListIndexer<ILiveDisplayWindow>  displayIndexer;
        /// <summary>
        /// Initializes a new instance of the <see cref="LiveDisplayController"/> class.
        /// </summary>
        internal LiveDisplayController()
        {
            displayWindows = new List<ILiveDisplayWindow>();
            displayIndexer = new ReadOnlyListIndexer<ILiveDisplayWindow>(displayWindows);
        }

        /// <summary>
        /// Gets the display windows.
        /// </summary>
        /// <value>The display windows.</value>
        public ReadOnlyListIndexer<ILiveDisplayWindow> DisplayWindows
        {
            get { return displayIndexer; }
        }

        /// <summary>
        /// Registers the display window.
        /// </summary>
        /// <param name="window">The window.</param>
        public void RegisterDisplayWindow(ILiveDisplayWindow window)
        {
            if (!displayWindows.Contains(window))
            {
                displayWindows.Add(window);
            }
        }

        /// <summary>
        /// Unregisters the display window.
        /// </summary>
        /// <param name="window">The window.</param>
        public void UnregisterDisplayWindow(ILiveDisplayWindow window)
        {
            if (displayWindows.Contains(window))
            {
                displayWindows.Remove(window);
            }
        }

        /// <summary>
        /// Initializes the display buffer.
        /// </summary>
        public void InitializeDisplayBuffer()
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.InitializeDisplayBuffer();
            }
        }

        /// <summary>
        /// Releases the display buffer.
        /// </summary>
        public void ReleaseDisplayBuffer()
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.ReleaseDisplayBuffer();
            }
        }

        /// <summary>
        /// Enables the display.
        /// </summary>
        public void EnableDisplay()
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.EnableDisplay();
            }
        }

        /// <summary>
        /// Disables the display.
        /// </summary>
        public void DisableDisplay()
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DisableDisplay();
            }
        }

        /// <summary>
        /// Clears the full display area.
        /// </summary>
        public void Clear()
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.Clear();
            }
        }

        /// <summary>
        /// Clears the specified area.
        /// </summary>
        /// <param name="window">The window sets the display area(s). Partial window definitions are not supported.</param>
        public void Clear(Window2D window)
        {
            foreach (ILiveDisplayWindow liveDisplay in displayWindows)
            {
                liveDisplay.Clear(window);
            }
        }

        /// <summary>
        /// Draws a point at the specified pixel location.
        /// </summary>
        /// <param name="x">X pixel coordinate.</param>
        /// <param name="y">Y pixel coordinate.</param>
        public void DrawPoint(int x, int y)
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DrawPoint(x, y);
            }
        }

        /// <summary>
        /// Draws a line defined by two pointpairs.
        /// </summary>
        /// <param name="x1">X1 coordinate of the first point.</param>
        /// <param name="y1">Y1 coordinate of the first point.</param>
        /// <param name="x2">X2 coordinate of the second point.</param>
        /// <param name="y2">Y2 coordinate of the second point.</param>
        public void DrawLine(int x1, int y1, int x2, int y2)
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DrawLine(x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Draws a circle.
        /// </summary>
        /// <param name="window">The window containing the circle definition.</param>
        public void DrawCircle(Window2D window)
        {
            foreach (ILiveDisplayWindow liveDisplay in displayWindows)
            {
                liveDisplay.DrawCircle(window);
            }
        }

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="window">The window containing the rectangle definition.</param>
        public void DrawRectangle(Window2D window)
        {
            foreach (ILiveDisplayWindow liveDisplay in displayWindows)
            {
                liveDisplay.DrawRectangle(window);
            }
        }

        /// <summary>
        /// Draws a cross hair.
        /// </summary>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        public void DrawCrosshair(int x, int y)
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DrawCrosshair(x, y);
            }
        }

        /// <summary>
        /// Draws a cross hair.
        /// </summary>
        /// <param name="x">The x center coordinate.</param>
        /// <param name="y">The y center coordinate.</param>
        /// <param name="width">The crosshair width (total = width * 2).</param>
        /// <param name="height">The crosshair height (total = height * 2).</param>
        public void DrawCrosshair(int x, int y, int width, int height)
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DrawCrosshair(x, y, width, height);
            }
        }

        /// <summary>
        /// Draws an arrow.
        /// </summary>
        /// <param name="x1">The x coordinate of the first point.</param>
        /// <param name="y1">The y coordinate of the first point.</param>
        /// <param name="x2">The x coordinate of the second/arrow point.</param>
        /// <param name="y2">The y coordinate of the second/arrow point.</param>
        public void DrawArrow(int x1, int y1, int x2, int y2)
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DrawArrow(x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Draws the buffer.
        /// </summary>
        /// <param name="bmp">The BMP.</param>
        public void DrawBuffer(Bitmap bmp)
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DrawBuffer(bmp);
            }
        }

        /// <summary>
        /// Draws the buffer.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="bmp">The BMP.</param>
        public void DrawBuffer(int x, int y, Bitmap bmp)
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DrawBuffer(x, y, bmp);
            }
        }

        /// <summary>
        /// Draws the buffer.
        /// </summary>
        /// <param name="shape">Painter's algorithm is followed. Later items in the collection get painted over previous items.</param>
        public void DrawBuffer(Shape shape)
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DrawBuffer(shape);
            }
        }

        /// <summary>
        /// Draws the buffer.
        /// </summary>
        /// <param name="mask">The RegionIdMatrix2D.</param>
        public void DrawBuffer(RegionIdMatrix2D mask)
        {
            foreach (ILiveDisplayWindow window in displayWindows)
            {
                window.DrawBuffer(mask);
            }
        }
    }
}
