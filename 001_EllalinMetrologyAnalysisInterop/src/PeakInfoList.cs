/*
 * Presents a native list of peak records as an enumerable managed collection. Each public
 * operation first checks that the wrapper is live, then calls the matching native list routine. It
 * then reads the list's status through Module1.ecs and throws the exception Module1.cuw builds
 * from it when Module1.dod reports true. Reading an index wraps the pointer that Module1.fif
 * returns in a new PeakInfo, so two reads of one index give two distinct wrapper objects. The
 * nested enumerator walks indexes from 0 to Size minus 1 through that same indexer.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// Container class to encapsulate the operations over dynamic array variables.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public unsafe partial class PeakInfoList : IEnumerable, IDisposable
    {
        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Private Members
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Pointer to the actual class.</summary>
        private Core.PeakInfoList* piarray;
        /// <summary>Flag indicating if this wrapper owns the object pointed to.</summary>
        private bool owner;
        /// <summary>Callback method to delete wrapped object.</summary>
        private OnDisposing onDisposing;
        /// <summary>Flag indicating if this object has been disposed.</summary>
        private bool isDisposed;

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Private Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary> Hook for derived classes to use.</summary>
        /// <param name="list">Pointer to the native element.</param>
        protected void Initialize(Core.PeakInfoList* list)
        {
        }

        /// <summary> Checks the current error condition of the peak info list.</summary>
        protected void CheckError()
        {
            // The status is fetched twice from the same list: once for Module1.dod to test and
            // once for Module1.cuw to build the thrown exception. Mutating members call this right
            // after their native call, so a failure surfaces before the caller continues.
            if (Module1.dod(Module1.ecs(piarray)))
            {
                throw Module1.cuw(Module1.ecs(piarray));
            }
        }

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Public Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary> Class Constructor. </summary>
        /// <param name="list">Native list.</param>
        /// <param name="disp">Callback delegate, to delete the object.</param>
        public PeakInfoList(Core.PeakInfoList* list, OnDisposing disp)
        {
            // piarray stays null until the list is assigned. The incoming list's status is then
            // checked at once, so a native list already in a failed state makes construction throw
            // instead of yielding a wrapper.
            piarray = null;
            onDisposing = disp;

            piarray = list;
            if (Module1.dod(Module1.ecs(list)))
            {
                throw Module1.cuw(Module1.ecs(piarray));
            }
        }

        /// <summary>Cleans up the unmanaged resources.</summary>
        private void CleanupNativeByFinalizer()
        {
            // The finalizer path reuses the explicit cleanup steps, so both ways of releasing the
            // list act the same.
            CleanupNative();
        }

        /// <summary> indexed item lookup method.</summary>
        [IndexerName("Value")]
        public PeakInfo this[int index]
        {
            get
            {
                // The indexer and CopyAll treat a null pointer as disposed and throw before any
                // native call. Size, Erase, Add and the rest test isDisposed instead.
                Core.PeakInfoList* tmp = piarray;
                if (tmp == null)
                {
                    throw new ObjectDisposedException(
                        "PeakInfoList has already been disposed.");
                }

                // Valid indexes run from 0 to Size minus 1, with Size re-read from Module1.fig on
                // every access. For a list of 3 items, index 2 passes, while 3 or -1 fall through
                // to the exception.
                if (index > -1 && index < Module1.fig(tmp))
                {
                    // A fresh wrapper is built on every read. Its owner flag stays false, so
                    // disposing the returned PeakInfo leaves the list's element in place.
                    return new PeakInfo(Module1.fif(piarray, index));
                }

                // The offending index is converted to text and passed as the exception's second
                // argument.
                int indexAsInt = index;
                throw new ArgumentOutOfRangeException(
                    "Index was out of range.  \t\t\t\t\t\t\t\t\t\t\t\t\t\t  Must be non-negative and less than \t\t\t\t\t\t\t\t\t\t\t\t\t\t  the size of the collection.",
                    indexAsInt.ToString(),
                    "Specified argument was out of the \t\t\t\t\t\t\t\t\t\t\t\t\t\trange of valid values.");
            }
            set
            {
                Core.PeakInfoList* tmp = piarray;
                if (tmp == null)
                {
                    throw new ObjectDisposedException(
                        "PeakInfoList has already been disposed.");
                }

                // Same bounds rule as the getter, checked before anything is written.
                if (index > -1 && index < Module1.fig(tmp))
                {
                    // Module1.ecn receives the element pointer for index and the new value's
                    // native pointer. value.GetInternal throws ObjectDisposedException if that
                    // PeakInfo was already disposed, and nothing is written in that case.
                    Module1.ecn(Module1.fif(piarray, index), value.GetInternal());
                    // Assignment failures inside the native call become exceptions only here,
                    // after the write has been attempted.
                    this.CheckError();
                }
                else
                {
                    int indexAsInt = index;
                    throw new ArgumentOutOfRangeException(
                        "Index was out of range.  \t\t\t\t\t\t\t\t\t\t\t\t\t\t  Must be non-negative and less than \t\t\t\t\t\t\t\t\t\t\t\t\t\t  the size of the collection.",
                        indexAsInt.ToString(),
                        "Specified argument was out of the \t\t\t\t\t\t\t\t\t\t\t\t\t\trange of valid values.");
                }
            }

        } /* this[] */

        /// <summary>Gets number of items in the array.</summary>
        public int Size
        {
            get
            {
                // This and the members below gate on isDisposed rather than on the pointer.
                if (isDisposed)
                {
                    throw new ObjectDisposedException(
                        "PeakInfoList has already been disposed.");
                }

                // This is the same count the indexer, Erase and the enumerator compare indexes
                // against.
                return Module1.fig(piarray);
            }
        }

        /// <summary>Gets the internal capacity, in terms of elements.</summary>
        public int Capacity
        {
            get
            {
                if (isDisposed)
                {
                    throw new ObjectDisposedException(
                        "PeakInfoList has already been disposed.");
                }

                // Read directly from the native list, with no status check afterwards.
                return Module1.fih(piarray);
            }
        }

        /// <summary>Indicates if this wrapper has been disposed properly or not.</summary>
        public bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        /// <summary>
        /// Copies the child elements from this instance to the destination.
        /// </summary>
        /// <param name="list">The destination array.</param>
        public void CopyAll(PeakInfoList list)
        {
            // Both lists must be live: this one is checked by its pointer and the destination by
            // its isDisposed flag. Either test failing throws before the copy.
            Core.PeakInfoList* tmp = piarray;
            if (tmp == null)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been disposed.");
            }

            if (null == list)
            {
                throw new ArgumentNullException("CopyAll Argument NULL.");
            }

            if (list.isDisposed)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been disposed.");
            }

            // The copy goes from this list into list.piarray. Only this list's status is checked
            // afterwards.
            Module1.fie(piarray, list.piarray);
            this.CheckError();
        }

        /// <summary>Removes an element from a specific index position.</summary>
        /// <param name="i">Position from which to remove element.</param>
        public void Erase(int i)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been cleaned up.");
            }

            // Same range rule as the indexer. For Size 5, i from 0 to 4 reaches Module1.fii, and
            // anything else throws before the native call.
            if (i > -1 && i < Module1.fig(piarray))
            {
                Module1.fii(piarray, i);
                this.CheckError();
            }
            else
            {
                int indexAsInt = i;
                throw new ArgumentOutOfRangeException(
                    "Index was out of range.  \t\t\t\t\t\t\t\t\t\t\t\t\t  Must be non-negative and less than \t\t\t\t\t\t\t\t\t\t\t\t\t  the size of the collection.",
                  indexAsInt.ToString(),
                  "Specified argument was out of the \t\t\t\t\t\t\t\t\t\t\t\t\trange of valid values.");
            }
        } /* Erase() */

        /// <summary>Appends an element to the end of this array.</summary>
        /// <param name="value">Element to append.</param>
        public void Add(PeakInfo value)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been disposed.");
            }

            // Null is rejected up front. A disposed PeakInfo passes this test but throws from
            // GetInternal on the native call line.
            if (value == null)
            {
                throw new ArgumentNullException(
                    "Cannot add null items to array.");
            }

            // Module1.fik receives the element's native pointer, and the status check follows so
            // that an append failure is reported as an exception.
            Module1.fik(piarray, value.GetInternal());
            this.CheckError();
        }

        /// <summary>Inserts an element at the specified index.</summary>
        /// <param name="i">Position where to insert new element.</param>
        /// <param name="value">Element to insert.</param>
        public void Insert(int i, PeakInfo value)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been disposed.");
            }

            if (value == null)
            {
                throw new ArgumentNullException(
                    "Cannot insert null items to array.");
            }

            // The position i goes to Module1.fij with no managed range test, so how an
            // out-of-range i is treated is decided natively and reported through the list's
            // status.
            Module1.fij(piarray, i, value.GetInternal());
            this.CheckError();
        }

        /// <summary>Resets this array to it's newly constructed status.</summary>
        public void Reset()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been disposed.");
            }

            // Reset, Resize, Reserve and Sort repeat CheckError's test inline: the status is read
            // after the native call and turned into an exception.
            Module1.fil(piarray);
            if (Module1.dod(Module1.ecs(piarray)))
            {
                throw Module1.cuw(Module1.ecs(piarray));
            }
        } /* Reset() */

        /// <summary>
        /// Resizes the array to the new N, if the size of the new array is
        /// greater than the current size, the additional elements will be 
        /// initialized to zero.
        /// </summary>
        /// <param name="n">The new array size.</param>
        public void Resize(int n)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been disposed.");
            }

            // n is passed unchecked, so a negative size is handled by the native list and reported
            // through its status.
            Module1.fim(piarray, n);
            if (Module1.dod(Module1.ecs(piarray)))
            {
                throw Module1.cuw(Module1.ecs(piarray));
            }
        } /* Resize() */

        /// <summary>Reserves extra space in a container.</summary>
        /// <param name="n">Amount of space to reserve.</param>
        public void Reserve(int n)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been disposed.");
            }

            // Like Resize, the requested amount reaches the native list as given and only the
            // status afterwards decides whether to throw.
            Module1.fin(piarray, n);
            if (Module1.dod(Module1.ecs(piarray)))
            {
                throw Module1.cuw(Module1.ecs(piarray));
            }
        } /* Reserve() */

        /// <summary>Sorts a container using the specified comparison function.</summary>
        /// <param name="comparer">Pixel based comparison function.</param>
        public void Sort(PeakComparer comparer)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been disposed.");
            }

            // The ordering comes entirely from the native comparison that PeakComparer supplies
            // through GetInternalComparer.
            Module1.fio(piarray, comparer.GetInternalComparer());
            if (Module1.dod(Module1.ecs(piarray)))
            {
                throw Module1.cuw(Module1.ecs(piarray));
            }
        } /* Sort() */

        /// <summary>Safely returns the internal pointer to the class.</summary>
        /// <returns>Returns a native pointer to object.</returns>
        public Core.PeakInfoList* GetInternal()
        {
            // Unlike PeakInfo.GetInternal, this checks the isDisposed flag rather than the
            // pointer.
            if (isDisposed)
            {
                throw new ObjectDisposedException(
                    "PeakInfoList has already been disposed.");
            }
            return piarray;
        }

        /// <summary> List iterator implementation for the container.</summary>
        public virtual IEnumerator GetEnumerator()
        {
            // Each call returns a fresh enumerator positioned before the first element, so
            // repeated or nested loops never share a position.
            return new PeakInfoEnumerator(this);
        }

        /// <summary>Cleans up the unmanaged resources.</summary>
        /// <param name="disposing">Flag indicating if called from IDispose.Dispose.</param>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // disposing is true when called from Dispose() and false when called from a finalizer.
            // Both branches lead to CleanupNative.
            if (disposing)
            {
                this.CleanupNative();
            }
            else
            {
                this.CleanupNativeByFinalizer();
            }
        } /* Dispose() */

        /// <summary>
        /// Releases all resources used by this object without waiting  for 
        /// the garbage collector to invoke the finalize.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed only after Dispose(true) returns, so an exception during
            // cleanup leaves the finalizer registered.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Walks the list through its public indexer and caches the element read by MoveNext, so
        /// Current returns the same wrapper until the next move.
        /// </summary>
        private class PeakInfoEnumerator : IEnumerator
        {
            private PeakInfoList list;
            private int index;
            private PeakInfo currentElement;

            public PeakInfoEnumerator(PeakInfoList list)
            {
                this.list = list;
                // The value -1 marks "not started", and Current throws until MoveNext has
                // succeeded once.
                index = -1;
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // Size is re-read on every step, so items added or erased during the walk change
                // how far it goes. With Size 3, indexes 0, 1 and 2 are visited and the fourth call
                // returns false.
                if (index < list.Size - 1)
                {
                    index++;
                    currentElement = list[index];
                    return true;
                }

                // Parking the index at Size marks the end, which Current detects. Further MoveNext
                // calls keep returning false while the size stays the same.
                index = list.Size;
                return false;
            }

            public virtual Object Current
            {
                get
                {
                    if (index == -1)
                    {
                        throw new InvalidOperationException(
                            "InvalidOperation_EnumNotStarted.");
                    }

                    // Comparing against the current Size also catches a list that shrank below the
                    // cached position since the last move.
                    if (index >= list.Size)
                    {
                        throw new InvalidOperationException(
                            "InvalidOperation_EnumEnded.");
                    }

                    return currentElement;

                }
            }

            public virtual void Reset()
            {
                // Returns to the pre-start state, so the next MoveNext reads index 0 again and
                // Current throws until then.
                currentElement = null;
                index = -1;
            }
        }
    } /* class PeakInfoList */

} /* namespace Ellalin.Metrology.Analysis.Interop */
