/*
 * Owns a native texture aspect ratio object in unmanaged memory and runs its calculation on a
 * double window with a caller-given threshold, raising any native error as an exception.
 * Construction allocates memory and then initializes the object in it. Disposal and finalization
 * destroy the object and then free its memory, the same order the other texture wrappers use.
 */
using System;
using System.Runtime.InteropServices;

using Ellalin.Metrology.Analysis.Core.Calculation.Texture;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
    public partial class TextureAspectRatio : IDisposable
    {
        private unsafe Core.Calculation.Texture.TextureAspectRatio* tar;

        /// <summary>
        /// Public static double that starts at 0.0 by language rules; Calculate takes its threshold
        /// as a parameter and does not read this field.
        /// </summary>
        public static double DefaultThreshold; 

        /// <summary>
        /// Allocates raw memory for the native object and initializes it with
        /// new_texture_aspect_ratio; the finally block frees the memory if tar stayed null.
        /// </summary>
        public unsafe TextureAspectRatio()
        {
            Core.Calculation.Texture.TextureAspectRatio* tartmp =            
            (Core.Calculation.Texture.TextureAspectRatio*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof (Core.Calculation.Texture.TextureAspectRatio));

           try
            { 
                if (tartmp != null)
                {
                    tar = new_texture_aspect_ratio(tartmp);
                }
                else
                {
                    tar = null;
                }
            }
            // safeguard against .net exceptions 
            finally
            {
                if (tar == null)
                { System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)tartmp); }
            }

            
        }

        ~TextureAspectRatio()
        {
            Dispose(false);
        }

        private unsafe void DestroyNative()
        {
            Core.Calculation.Texture.TextureAspectRatio* taspec = tar;
            if (taspec != null)
            {
                delete_texture_aspect_ratio(taspec);
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)taspec);
            }
            tar = null;
        }

        /// <summary>
        /// Finalizer path: destroys, frees and clears tar, so the released pointer is not used
        /// again.
        /// </summary>
        private unsafe void FinalizeNative()
        {
            Core.Calculation.Texture.TextureAspectRatio* taspec = tar;
            if (taspec != null)
            {
                delete_texture_aspect_ratio(taspec);
                System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)taspec);
            }
            tar = null;
        }

        /// <summary>
        /// acMat must not be null. Its internal window and the threshold go to native code, and a
        /// pending error afterwards throws.
        /// </summary>
        public unsafe void Calculate(DoubleWindow2D acMat, double threshold)
        {
            texture_aspect_ratio_calculate(tar, acMat.GetInternalWin(), threshold);

            if (srz_has_error(texture_aspect_ratio_get_error(tar)))
            {
                throw interop_error_get_exception(texture_aspect_ratio_get_error(tar));
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Both branches leave tar null after releasing it, so repeated disposal does nothing.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                Core.Calculation.Texture.TextureAspectRatio* taspec = tar;
                if (taspec != null)
                {
                    delete_texture_aspect_ratio(taspec);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)taspec);
                }
                tar = null;
            }
            else
            {
                FinalizeNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
