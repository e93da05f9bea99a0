/*
 * Checks that both windows are non-null, then hands their internal windows to Module1.Resize.
 */
using System;
namespace Ellalin.Metrology.Analysis.Interop.Interpolation
{
	public class MatrixResizer
	{
		public unsafe static void Resize(IntWindow2D inWindow, IntWindow2D outWindow)
		{
			// These checks run first, because GetInternalWin would otherwise be called on a null
			// reference.
			if (inWindow == null)
			{
				throw new ArgumentNullException("inWindow", "Input Matrix cannot be NULL.");
			}
			if (outWindow == null)
			{
				throw new ArgumentNullException("outWindow", "Output Matrix cannot be NULL.");
			}
			Module1.Resize(inWindow.GetInternalWin(), outWindow.GetInternalWin());
		}
	}
}
