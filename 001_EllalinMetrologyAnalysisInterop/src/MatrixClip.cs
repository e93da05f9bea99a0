/*
 * Wraps a native clipper that limits the values inside a matrix window. Clip takes a low and a
 * high limit, while ClipLow takes only a low one. Each comes in integer and double forms that
 * reach the same native routine name. After every clipping call the clipper's status is checked
 * and turned into an exception. GetClipCount reads a count held by the native object.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>Clips the values of the matrix at the specified saturation value.</summary>
    public unsafe partial class MatrixClip : IDisposable
    {
        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Private Members
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Pointer to the actual class.</summary>
        private Core.Clipper* clip;

        /// <summary>
        /// Read directly from the native clipper, with no status check.
        /// </summary>
        public int GetClipCount()
        {
            return Module1.edk(clip);
        }

        /// <summary>
        /// With limits 0 and 255, values below 0 and above 255 are clipped. The limits are passed
        /// unchecked, so a lowLimit above highLimit is left to the native routine.
        /// </summary>
        public void Clip(IntWindow2D matrix, int lowLimit, int highLimit)
        {
            Module1.ggo(clip, matrix.GetInternalWin(), lowLimit, highLimit);
            if (Module1.dod(Module1.edl(clip)))
            {
                throw Module1.cuw(Module1.edl(clip));
            }
        } /* Clip() */

        /// <summary>
        /// The double overload sends its limits as doubles to the same Module1.ggo name and uses
        /// the same status check.
        /// </summary>
        public void Clip(DoubleWindow2D matrix, double lowLimit, double highLimit)
        {
            Module1.ggo(clip, matrix.GetInternalWin(), lowLimit, highLimit);
            if (Module1.dod(Module1.edl(clip)))
            {
                throw Module1.cuw(Module1.edl(clip));
            }
        } /* Clip() */

        /// <summary>
        /// Only a lower limit is given to the native routine, through Module1.ggp.
        /// </summary>
        public void ClipLow(IntWindow2D matrix, int lowLimit)
        {
            Module1.ggp(clip, matrix.GetInternalWin(), lowLimit);
            if (Module1.dod(Module1.edl(clip)))
            {
                throw Module1.cuw(Module1.edl(clip));
            }
        } /* ClipLow() */

        /// <summary>
        /// The double form follows the same steps as the integer ClipLow.
        /// </summary>
        public void ClipLow(DoubleWindow2D matrix, double lowLimit)
        {
            Module1.ggp(clip, matrix.GetInternalWin(), lowLimit);
            if (Module1.dod(Module1.edl(clip)))
            {
                throw Module1.cuw(Module1.edl(clip));
            }
        } /* ClipLow() */


        /// <summary> Releases all resources used by this object without 
        /// waiting for the garbage collector to invoke the finalize.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    } /* class MatrixClip */
} /* Ellalin.Metrology.Analysis.Interop namespace */
