/*
 * Declares the contract for an overlay display window. Callers set up and release a display buffer
 * and switch drawing on or off. They then clear the whole view or one area, or draw points, lines,
 * circles, rectangles, crosshairs, arrows, bitmaps, shapes and region masks. Each lifecycle step
 * and each kind of drawing has its own event, so listeners can follow what was put on screen.
 */
using System;
using System.Drawing;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Regions;
using Ellalin.Metrology.Configuration.Storage;
using Ellalin.Metrology.Instrument.Interfaces.Component;
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    public interface ILiveDisplayWindow
    {
        void InitializeDisplayBuffer();
        void ReleaseDisplayBuffer();
        void EnableDisplay();
        void DisableDisplay();
        void Clear();
        void Clear(Window2D window);
        void DrawPoint(int x, int y);
        void DrawLine(int x1, int y1, int x2, int y2);
        void DrawCircle(Window2D window);
        void DrawRectangle(Window2D window);
        void DrawCrosshair(int x, int y);
        void DrawCrosshair(int x, int y, int width, int height);
        void DrawArrow(int x1, int y1, int x2, int y2);
        void DrawBuffer(Bitmap bmp);
        void DrawBuffer(int x, int y, Bitmap bmp);
        void DrawBuffer(Shape shape);
        void DrawBuffer(RegionIdMatrix2D mask);
        event EventHandler Initialized;
        event EventHandler Released;
        event EventHandler Enabled;
        event EventHandler Disabled;
        event EventHandler<ClearedDisplayEventArgs> Cleared;
        event EventHandler<DisplayedShapeEventArgs> DisplayedShape;
        event EventHandler<DisplayedBitmapBufferEventArgs> DisplayedBitmapBuffer;
        event EventHandler<DisplayedShapeBufferEventArgs> DisplayedShapeBuffer;
        event EventHandler<DisplayedMaskBufferEventArgs> DisplayedMaskBuffer;
        /// <summary>
        /// Returns the extent as a Window2D, the same type that Clear, DrawCircle and DrawRectangle
        /// take as their area.
        /// </summary>
        Window2D GetDisplaySize();
    }
}
