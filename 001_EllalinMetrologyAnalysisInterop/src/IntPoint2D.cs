using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Ellalin.Metrology.Analysis.Core;


namespace Ellalin.Metrology.Analysis.Interop
{
    [Serializable()]
    public class IntPoint2D
    {
        int x;
        int y;

        public IntPoint2D(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public unsafe Core.IntPoint2D* GetCoreCopy(Core.IntPoint2D* a)
        {
            NativeMethods.InitCoreIntPoint2D(a, x, y);
            return a;
        }

        ///<summary>
        ///Returns or Sets X as an Int32
        ///</summary>
        public int X
        {
            get { return this.x; }

            set { this.x = value; }
        }

        ///<summary>
        ///Returns or Sets Y as an Int32
        ///</summary>
        public int Y
        {
            get { return this.y; }

            set { this.y = value; }
        }

        ///<summary>
        ///Returns whether the Core.IntPoint2D is empty.
        ///
        ///True if both X and Y are 0, otherwise false.
        ///</summary>
        public bool IsEmpty
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get { 
                if ((this.x == 0.0) && (this.y == 0.0))
                    return true;
                return false;
            }
        }

        ///<summary>
        ///Returns empty Core.IntPoint2D
        ///
        /// {0,0}
        ///</summary>
        static public IntPoint2D Empty()
        {
            return new IntPoint2D(0,0);
        }

        public override string ToString()
        {
            return "X=" + this.x.ToString() + ",Y=" + this.y.ToString();
        }

        ///<summary>
        ///Returns if the given Core.IntPoint2D equals this Core.IntPoint2D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(IntPoint2D obj)
        {
            if (!ReferenceEquals(this, null) && !ReferenceEquals(obj, null))
            {
                if ((this.x == obj.x) && (this.y == obj.y))
                    return true;
                return false;
            }

            if (ReferenceEquals(this, null) && ReferenceEquals(obj, null))
                return true;
            
            return false;
        }

        ///<summary>
        /// obj must be a Core.IntPoint2D
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if ((null != obj) && (this.GetType() == obj.GetType()))
            {
                return this.Equals((IntPoint2D)obj);
            }

            return false;
        }

        ///<summary>
        ///Returns if the given Core.IntPoint2D equals this Core.IntPoint2D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static Boolean operator ==(IntPoint2D p1, IntPoint2D p2)
        {
            if (ReferenceEquals(p1, null))
                return ReferenceEquals(p2, null);
            return p1.Equals(p2);
        }

        ///<summary>
        ///Returns if the given Core.IntPoint2D is not equal to this Core.IntPoint2D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static Boolean operator !=(IntPoint2D p1, IntPoint2D p2)
        {
            return (p1 == p2) ? false : true;
        }
    }

}
