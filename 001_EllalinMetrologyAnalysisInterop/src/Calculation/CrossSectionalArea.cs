/*
 * Wraps a native cross-sectional area object and exposes only its reference type setting. Any
 * error the native object records after a change is raised as a CoreException. Dispose runs
 * Dispose(true) and suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation {
	// CORE: AnalysisMath::CrossSectionalArea
	public partial class CrossSectionalArea : IDisposable  {
		// inner cpp object
		unsafe private Ellalin.Metrology.Analysis.Core.Calculation.CrossSectionalArea* csa;

		// Enum to access CrossSectionArea.h override CrossSectionalArea::ReferenceTypes
		public enum ReferenceTypes {
			/// <summary>
			/// Values are cast straight to and from the native enum, so these numbers must match
			/// it.
			/// </summary>
			PV		= 2,
			Area	= 1,
			Auto    = 0
		}

		public ReferenceTypes ReferenceType { 
			get {
				unsafe {
					return (ReferenceTypes)Ellalin.Metrology.Analysis.Core.Calculation.CrossSectionalArea.GetReferenceType(csa);
				}
			} 
			set {
				unsafe {
					// Only the setter checks the error record; the getter returns the native value
					// unchecked.
					Ellalin.Metrology.Analysis.Core.Calculation.CrossSectionalArea.SetReferenceType(csa, (Ellalin.Metrology.Analysis.Core.Calculation.ReferenceTypes)value);
					if (CoreErrorInfo.IsErrorOccurred(csa->error)) {
						throw new CoreException(csa->error);
					}
				}
			}
		}

		#region IDisposable Members

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
