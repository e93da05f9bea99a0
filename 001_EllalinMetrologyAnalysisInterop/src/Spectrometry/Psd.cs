/*
 * Wraps one native Psd object that the constructor creates and this instance owns until it is
 * released. Settings for cropping, window, preprocessing and padding go straight to the native
 * object. Each Calculate, CalculateAveX, CalculateAveY and GetNDFrom2D call passes the native
 * views of caller-supplied input and output containers, then reads the native error handler and
 * rethrows any recorded error as a managed exception. Output containers are filled in place, so
 * callers allocate them and keep ownership. Release happens once, through Dispose or the
 * finalizer, and both paths end in the same delete sequence.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Spectrometry;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Spectrometry
{
    public class Psd : IDisposable
    {
        /// <summary>
        /// Native object owned by this wrapper; it is null after release, which makes later release
        /// calls do nothing.
        /// </summary>
        unsafe Core.Spectrometry.Psd* psd;
        /// <summary>
        /// Reads the error state kept by the native object's error handler and, when it is set,
        /// converts that handler into a managed exception and throws it.
        /// </summary>
        protected unsafe void CheckError()
        {
            if (Module1.GetError(Module1.get_ErrorHandler(psd)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }
        public unsafe Psd()
        {
            // Raw storage is allocated first and the native object is constructed in it; if
            // new_Psd throws, constructed stays false and the finally block frees the storage
            // instead of leaking it.
            var memory = (Core.Spectrometry.Psd*)Module1.@new(64ul);
            Core.Spectrometry.Psd* __retVal = null;
            bool constructed = false;
            try
            {
                // When allocation returns null, construction is skipped and __retVal stays null.
                if (memory != null)
                {
                    __retVal = Module1.new_Psd(memory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(memory);
                }
            }
            // Stored before the error check so the field already holds the object that the thrown
            // exception is built from.
            psd = __retVal;
            if (Module1.GetError(Module1.get_ErrorHandler(__retVal)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }
        unsafe private void DestroyCore()
        {
            var psd_ = psd;
            if (psd_ != null)
            {
                // delete_Psd is called on the object before delete frees the storage from @new;
                // reversing them would pass freed memory to delete_Psd.
                Module1.delete_Psd(psd_);
                Module1.delete(psd_);
                psd = null;
            }
        }

        unsafe private void FinalizeCore()
        {
            var psd_ = psd;
            if (psd_ != null)
            {
                Module1.delete_Psd(psd_);
                Module1.delete(psd_);
                psd = null;
            }
        }

        public unsafe bool CropData
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return Module1.get_CropData(psd);
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Module1.set_CropData(psd, value);
            }
        }

        public unsafe FftWindowType Window
        {
            get
            {
                // Enum values cross by a plain cast of the underlying integer, so this enum and
                // the core FftWindow.FftWindowType must keep the same numeric values; the same
                // holds for the other enum properties.
                return (FftWindowType)(Module1.get_Window(psd));
            }

            set
            {
                Module1.set_Window(psd, (global::Ellalin.Metrology.Analysis.Core.Spectrometry.FftWindow.FftWindowType)(value));
            }
        }

        public unsafe PreprocessingType PreprocessingMethod
        {
            get
            {
                return (PreprocessingType)(Module1.get_PreprocessingMethod(psd));
            }

            set
            {
                Module1.set_PreprocessingMethod(psd, (global::Ellalin.Metrology.Analysis.Core.Spectrometry.PreprocessingType)(value));
            }
        }

        public unsafe FftPadding1DType Padding1D
        {
            get
            {
                return (FftPadding1DType)(Module1.get_Padding1D(psd));
            }

            set
            {
                Module1.set_Padding1D(psd, (global::Ellalin.Metrology.Analysis.Core.Spectrometry.FftPadding1DType)(value));
                // The native side can flag the chosen padding as an error, so it is checked right
                // after the set and the failure is raised from this setter.
                if (Module1.GetError(Module1.get_ErrorHandler(psd)))
                {
                    throw Module1.ToException(Module1.get_ErrorHandler(psd));
                }
            }
        }

        public unsafe FftPadding2DType Padding2D
        {
            get
            {
                return (FftPadding2DType)(Module1.get_Padding2D(psd));
            }

            set
            {
                Module1.set_Padding2D(psd, (global::Ellalin.Metrology.Analysis.Core.Spectrometry.FftPadding2DType)(value));
                if (Module1.GetError(Module1.get_ErrorHandler(psd)))
                {
                    throw Module1.ToException(Module1.get_ErrorHandler(psd));
                }
            }
        }

        public unsafe void Calculate(DoubleArray vector, DoubleArray outArray)
        {
            // outArray is filled in place by the native calculation from vector; any failure
            // recorded during the call is thrown afterwards.
            Module1.Calculate(psd, vector.GetInternal(), outArray.GetInternal());
            if (Module1.GetError(Module1.get_ErrorHandler(psd)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }

        public unsafe void Calculate(IntWindow2D matrix, DoubleWindow2D outMat)
        {
            // Same flow as the vector overload, but over a 2D window of integer data, with the
            // result written into outMat.
            Module1.Calculate(psd, matrix.GetInternalWin(), outMat.GetInternalWin());
            if (Module1.GetError(Module1.get_ErrorHandler(psd)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }

        public unsafe void Calculate(DoubleWindow2D matrix, DoubleWindow2D outMat)
        {
            Module1.Calculate(psd, matrix.GetInternalWin(), outMat.GetInternalWin());
            if (Module1.GetError(Module1.get_ErrorHandler(psd)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }

        public unsafe void CalculateAveX(IntWindow2D inMat, DoubleArray aveX)
        {
            // Fills the caller's aveX array from inMat; the CalculateAveY overloads below follow
            // the same pattern into aveY.
            Module1.CalculateAveX(psd, inMat.GetInternalWin(), aveX.GetInternal());
            if (Module1.GetError(Module1.get_ErrorHandler(psd)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }

        public unsafe void CalculateAveX(DoubleWindow2D inMat, DoubleArray aveX)
        {
            Module1.CalculateAveX(psd, inMat.GetInternalWin(), aveX.GetInternal());
            if (Module1.GetError(Module1.get_ErrorHandler(psd)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }

        public unsafe void CalculateAveY(IntWindow2D inMat, DoubleArray aveY)
        {
            Module1.CalculateAveY(psd, inMat.GetInternalWin(), aveY.GetInternal());
            if (Module1.GetError(Module1.get_ErrorHandler(psd)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }

        public unsafe void CalculateAveY(DoubleWindow2D inMat, DoubleArray aveY)
        {
            Module1.CalculateAveY(psd, inMat.GetInternalWin(), aveY.GetInternal());
            if (Module1.GetError(Module1.get_ErrorHandler(psd)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }

        public unsafe void GetNDFrom2D(DoubleWindow2D psd2D, DoubleArray ndPsd)
        {
            // Reads the 2D data already in psd2D and writes into ndPsd; the instance's own
            // settings and error handler apply as in the Calculate calls.
            Module1.GetNDFrom2D(psd, psd2D.GetInternalWin(), ndPsd.GetInternal());
            if (Module1.GetError(Module1.get_ErrorHandler(psd)))
            {
                throw Module1.ToException(Module1.get_ErrorHandler(psd));
            }
        }
        /// <summary>
        /// When disposing, the native object is released directly; from the finalizer, FinalizeCore
        /// does the same release. Either way the field is nulled, so a second call does nothing.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                var psd_ = psd;
                if (psd_ != null)
                {
                    Module1.delete_Psd(psd_);
                    Module1.delete(psd_);
                    psd = null;
                }
            }
            else
            {
                FinalizeCore();
            }
        }
        public void Dispose()
        {
            // Releases the native object now and suppresses the finalizer, since nothing is left
            // for it to free.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~Psd()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
    }
}
