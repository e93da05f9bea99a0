/*
 * Holds disk flatness result types: an empty head motion class and quad test results, which own
 * three UnitNumber values and release them together on Dispose.
 */
using System;
namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
	public class DiskFlatness
	{
		public class HeadMotion
		{
		}

		public class QuadTestResults : IDisposable
		{
			public UnitNumber peakAngle;

			public UnitNumber valleyAngle;

			public UnitNumber pv;

			private void ReleaseResults()
			{
				if (this.peakAngle != null)
				{
					this.peakAngle.Dispose();
				}
				// Each field is nulled after release, so a repeated Dispose call skips it instead
				// of disposing it twice.
				this.peakAngle = null;
				if (this.valleyAngle != null)
				{
					this.valleyAngle.Dispose();
				}
				this.valleyAngle = null;
				if (this.pv != null)
				{
					this.pv.Dispose();
				}
				this.pv = null;
			}

			protected virtual void Dispose(bool disposing)
			{
				if (disposing)
				{
					this.ReleaseResults();
				}
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
		}
	}
}
