using System;
using System.Drawing;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
	/// <summary>
	/// Buffered Bitmap information for use in the 
	/// IOpticsImageBufferedDisplay events.
	/// </summary>
	public class DisplayedBitmapBufferEventArgs : EventArgs
	{
		private int xOffset;
		private int yOffset;
		private Bitmap bitmap;

		/// <summary>
		/// Initializes a new instance of the <see cref="DisplayedBitmapBufferEventArgs"/> class.
		/// </summary>
		/// <param name="xOffset">The column offset.</param>
		/// <param name="yOffset">The row offset.</param>
		/// <param name="bitmap">The bitmap.</param>
		public DisplayedBitmapBufferEventArgs(int xOffset, int yOffset, Bitmap bitmap)
		{
			this.xOffset = xOffset;
			this.yOffset = yOffset;
			this.bitmap = bitmap;
		}

		/// <summary>
		/// Column offset of buffer from full display.
		/// </summary>
		/// <value>An integer value representing the column offset of the buffer from full display.</value>
		public int ColumnOffset
		{
			get
			{
				return xOffset;
			}
		}

		/// <summary>
		/// Row Offset of buffer from full display.
		/// </summary>
		/// <value>An integer value representing the row offset of the buffer from full display.</value>
		public int RowOffset
		{
			get
			{
				return yOffset;
			}
		}

		/// <summary>
		/// Bitmap data
		/// </summary>
		/// <value>A <see cref="Bitmap"/> instance the buffer.</value>
		public Bitmap Buffer
		{
			get
			{
				return bitmap;
			}
		}
	}
}
