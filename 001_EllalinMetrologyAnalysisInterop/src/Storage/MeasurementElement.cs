/*
 * Holds a pointer to the core MeasurementElement and adds short overloads for reading surface,
 * intensity or frame buffer data with a null window. It also has two Store overloads that refuse
 * to run once the pointer has been cleared. Dispose clears that pointer, so a Store after Dispose
 * throws ObjectDisposedException, while DataElement's disposal still runs.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class MeasurementElement : DataElement
    {
        private Ellalin.Metrology.Analysis.Core.Storage.MeasurementElement* core;

        private void DisposeCore()
        {
            if (core != null)
            {
                core = null;
            }
        }

        private void FinalizeCore()
        {
            if (core != null)
            {
                core = null;
            }
        }

		public Ellalin.Metrology.Analysis.Core.Storage.MeasurementElement* CoreObject => core;

		public void ReadFrameBuffer(FrameBuffer frameBuffer) => ReadFrameBuffer(frameBuffer, window: null);
		public void ReadIntensity(IntMatrix2D intensity) => ReadIntensity(intensity, window: null);
		public void ReadSurface(DoubleMatrix2D surface) => ReadSurface(surface, window: null);
		/// <summary>
		/// Checks the pointer first, then forwards with a null MeasurementElement; the cast selects
		/// the Store overload whose third parameter is a MeasurementElement.
		/// </summary>
		public void Store(DoubleWindow2D surface, IntWindow2D intensity)
		{
			if ((long)core == 0L)
			{
				throw new ObjectDisposedException("Ellalin.Metrology.Analysis.Interop.Storage.MeasurementElement");
			}
			Store(surface, intensity, (MeasurementElement)null);
		}
		/// <summary>
		/// Same guard as above, for a frame buffer instead of an intensity window.
		/// </summary>
		public void Store(DoubleWindow2D surface, FrameBuffer frameBuffer)
		{
			if ((long)core == 0L)
			{
				throw new ObjectDisposedException("Ellalin.Metrology.Analysis.Interop.Storage.MeasurementElement");
			}
			Store(surface, frameBuffer, (MeasurementElement)null);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeCore();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    FinalizeCore();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
	}
}
