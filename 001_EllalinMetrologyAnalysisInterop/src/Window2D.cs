/*
 * Wraps a pointer to a native two-dimensional data window so that managed code can compare it,
 * print it, serialize it and free it. Equality and ordering first settle references and nulls,
 * then check both objects for disposal, and then pass the two native pointers to Module1 routines
 * for the actual comparison. The streaming context picks one of two serialization routes. Across
 * application domains only the raw pointer travels, so both domains share one native window.
 * Otherwise the origin, width and height are written as values. Disposal and Release both end in
 * gvq.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop
{
    [Serializable()]
    public unsafe partial class Window2D : IDisposable, ISerializable
    {
        /// <summary>
        /// Runs InteropInitializer.Initialize before the first instance is created or any static
        /// member is used, so the native layer is ready before the first native call.
        /// </summary>
        static Window2D()
        {
            InteropInitializer.Initialize();
        }

        public enum DataWindowType
        {
            AbsoluteWindow = 0,
            RelativeWindow = 1
        }

        /// <summary>
        /// Null until set. Every comparison and serialization call passes this pointer straight
        /// into Module1, so it must point to a live native window by then.
        /// </summary>
        protected internal Analysis.Core.Window2D* coreWindow = null;
        protected internal bool owner = false;


        protected Window2D(SerializationInfo info, StreamingContext context)
        {
            this.coreWindow = null;

            if (info != null)
            {
                // A cross-domain copy carries only the pointer that GetObjectData stored under the
                // same key. The new wrapper therefore refers to the source domain's native object
                // itself, not to a copy of it.
                if (context.State == StreamingContextStates.CrossAppDomain)
                {
                    IntPtr ptr = (IntPtr)info.GetValue("UnmanagedPTR", typeof(IntPtr));
                    this.coreWindow = (Core.Window2D*)ptr.ToPointer();
                }
                else
                {
                    DeserializeData(info);
                }

                CheckError();
            }
        }


        private void Release()
        {
            gvq();
        }

        #region Comparison etc
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Equals(Window2D obj)
        {
            return (this == obj);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Accepts Window2D itself or any subclass. Any other type returns false without
            // reaching native code.
            bool isWindow2D = (obj.GetType().IsSubclassOf(typeof(Ellalin.Metrology.Analysis.Interop.Window2D)) || (obj.GetType() == typeof(Ellalin.Metrology.Analysis.Interop.Window2D)));
            if (isWindow2D == false)
            {
                return false;
            }

            return this == (Ellalin.Metrology.Analysis.Interop.Window2D)obj;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(Window2D win1, Window2D win2)
        {
            // The same reference, including two nulls, is equal without any native call. If
            // exactly one side is null, the two are unequal.
            if (Object.ReferenceEquals(win1, win2))
                return true;

            if (Object.ReferenceEquals(win1, null))
                return false;

            if (Object.ReferenceEquals(win2, null))
                return false;

            // Both sides are checked before their pointers reach Module1.frh.
            win1.CheckDisposed();
            win2.CheckDisposed();

            return Module1.frh(win1.coreWindow, win2.coreWindow);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(Window2D win1, Window2D win2)
        {
            if (Object.ReferenceEquals(win1, win2))
                return false;

            if (Object.ReferenceEquals(win1, null))
                return true;

            if (Object.ReferenceEquals(win2, null))
                return true;

            win1.CheckDisposed();
            win2.CheckDisposed();

            return Module1.fri(win1.coreWindow, win2.coreWindow);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <=(Window2D win1, Window2D win2)
        {
            if (Object.ReferenceEquals(win1, win2))
                return true;

            if (Object.ReferenceEquals(win1, null))
                return false;

            if (Object.ReferenceEquals(win2, null))
                return false;

            win1.CheckDisposed();
            win2.CheckDisposed();

            return Module1.frj(win1.coreWindow, win2.coreWindow);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator <(Window2D win1, Window2D win2)
        {
            if (Object.ReferenceEquals(win1, win2))
                return true;

            if (Object.ReferenceEquals(win1, null))
                return false;

            if (Object.ReferenceEquals(win2, null))
                return false;

            win1.CheckDisposed();
            win2.CheckDisposed();

            return Module1.frk(win1.coreWindow, win2.coreWindow);
        }
        #endregion

        #region ToString override
        public override String ToString()
        {
            // RowStart and ColStart come first, then Width and Height. A window at row 10, column
            // 20, 100 wide and 50 high prints as "10, 20, 100, 50".
            String rowColString = String.Format("{0}, {1}", this.RowStart.ToString(), this.ColStart.ToString());
            String widthHeightString = String.Format("{0}, {1}", this.Width.ToString(), this.Height.ToString());

            return String.Format("{0}, {1}", rowColString, widthHeightString);
        }
        #endregion

        #region ISerializable Members

        // These are our serializable key values used to identify the data in SerializationInfo.
        const String _X0 = "X0";
        const String _Y0 = "Y0";
        const String _Width = "Width";
        const String _Height = "Height";

        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual unsafe void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {
                // Only the pointer is stored, not the native data, so the source window must
                // remain valid while the other domain uses it.
                if (context.State == StreamingContextStates.CrossAppDomain)
                {
                    IntPtr ptr = new IntPtr(this.coreWindow);
                    info.AddValue("UnmanagedPTR", ptr);
                }
                else
                {
                    SerializeData(info);
                }
            }
        }

        protected void SerializeData(SerializationInfo info)
        {
            // Every value is read straight from the native window, so coreWindow must be non-null
            // when this runs.
            info.AddValue(_X0, Module1.dox(coreWindow));
            info.AddValue(_Y0, Module1.dow(coreWindow));
            info.AddValue(_Width, Module1.dpb(coreWindow));
            info.AddValue(_Height, Module1.dpa(coreWindow));
        }
        #endregion

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches call gvq, the same call that Release makes, so native cleanup runs
            // whether disposing is true or false.
            if (disposing)
            {
                this.gvq();
            }
            else
            {
                this.gvq();
            }
        }

        /// <summary>
        /// Calls Dispose(true) and then suppresses finalization, so the garbage collector does not
        /// finalize the object after it has been released here.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }
    }
}
