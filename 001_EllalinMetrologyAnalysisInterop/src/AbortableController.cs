/*
 * Wraps native abort controllers that long calculations can consult. The static members act on one
 * shared main controller, which is fetched from the native side again on every call. Instance
 * members act on this object's own native controller. Instance hands out one controller per name,
 * creating it on the first request and returning the same object afterwards. Releasing calls
 * Release and then Delete on the native pointer and then clears it, so a second release finds null
 * and does nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop {
	// CORE: AnalysisMath::AbortController
	public partial class AbortableController : IDisposable {
		// inner cpp object
		unsafe Ellalin.Metrology.Analysis.Core.AbortableController* abortableController;

		public static void MainAbort() {
			unsafe {
				Ellalin.Metrology.Analysis.Core.AbortableController.MainAbort(Ellalin.Metrology.Analysis.Core.AbortableController.GetMainController());
			}
		}

		public static void MainReset() {
			unsafe {
				Ellalin.Metrology.Analysis.Core.AbortableController.MainReset(Ellalin.Metrology.Analysis.Core.AbortableController.GetMainController());
			}
		}

		/// <summary>
		/// The getter result is marshalled as a one-byte boolean.
		/// </summary>
		public static bool IsMainAbortPending {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				unsafe { 
					return Ellalin.Metrology.Analysis.Core.AbortableController.IsMainAbortPending(
						Ellalin.Metrology.Analysis.Core.AbortableController.GetMainController());
				}
			}
		}

		public void Abort() {
			unsafe {
				Ellalin.Metrology.Analysis.Core.AbortableController.Abort(this.abortableController);
			}
		}

		public void Reset() {
			unsafe {
				Ellalin.Metrology.Analysis.Core.AbortableController.Reset(this.abortableController);
			}
		}

		/// <summary>
		/// Same one-byte marshalling as IsMainAbortPending, but the flag is read from this
		/// instance's own controller.
		/// </summary>
		public bool IsAbortPending {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				unsafe {
					return Ellalin.Metrology.Analysis.Core.AbortableController.IsAbortPending(this.abortableController);
				}
			}
		}

		/// <summary>
		/// Initial capacity is 10. Names are compared with the default case-sensitive comparer, and
		/// a null name makes ContainsKey throw ArgumentNullException.
		/// </summary>
		static Dictionary<String, AbortableController> abortList = new Dictionary<string, AbortableController>(10);
		public static AbortableController Instance(String name) {
			// A repeated name returns the cached controller while it is not disposed, so all callers
			// using one name share the same native controller.
			unsafe {
				if (abortList.ContainsKey(name) && abortList[name].abortableController != null) {
					return abortList[name];
				}
			}
			AbortableController ac = new AbortableController(name);
			abortList[name] = ac;
			return ac;
		}

        private unsafe void ReleaseController() {
            Ellalin.Metrology.Analysis.Core.AbortableController* current = this.abortableController;
            // The null check and the clearing of the field make repeated calls do nothing; Release
            // always runs before Delete on the same pointer.
            if (current != null) {
                Ellalin.Metrology.Analysis.Core.AbortableController.Release(current);
                Ellalin.Metrology.Analysis.Core.AbortableController.Delete(current);
                this.abortableController = null;
            }
        }

		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // The native controller is released only when disposing is true; a call with false
            // leaves the pointer untouched.
            if (disposing) {
                Ellalin.Metrology.Analysis.Core.AbortableController* current = this.abortableController;
                if (current != null) {
                    Ellalin.Metrology.Analysis.Core.AbortableController.Release(current);
                    Ellalin.Metrology.Analysis.Core.AbortableController.Delete(current);
                    this.abortableController = null;
                }
            }
        }

		/// <summary>
		/// Runs Dispose(true) and then suppresses finalization for this object.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	}
}
