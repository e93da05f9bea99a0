/*
 * The lifetime half of ZernikeStandardFitter: the constructor allocates the native object.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Ellalin.Metrology.Analysis.Core.Fitting;
using NativeFitBase = Ellalin.Metrology.Analysis.Core.FitBase;
using NativeZernikeBaseFitter = Ellalin.Metrology.Analysis.Core.Fitting.ZernikeBaseFitter;
using NativeZernikeFringeFitter = Ellalin.Metrology.Analysis.Core.Fitting.ZernikeFringeFitter;
using NativeZernikeStandardFitter = Ellalin.Metrology.Analysis.Core.Fitting.ZernikeStandardFitter;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class ZernikeStandardFitter
    {
        /// <summary>
        /// Allocates a block sized by the native ZernikeStandardFitter alias and forwards it to the
        /// private constructor.
        /// </summary>
        public ZernikeStandardFitter() : this(Module1.@new(sizeof(NativeZernikeStandardFitter)))
        {
        }

        /// <summary>
        /// Passed as a ZernikeBaseFitter pointer, as ZernikeFringeFitter does, so both Zernike
        /// wrappers hand their base the same native type.
        /// </summary>
        private ZernikeStandardFitter(void* native) : base((NativeZernikeBaseFitter*)native)
        {
            // fitter keeps the derived view of that same block for this class's own members.
            fitter = (NativeZernikeStandardFitter*)native;
        }
    }
}
