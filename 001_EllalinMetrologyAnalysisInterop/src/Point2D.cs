using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Ellalin.Metrology.Analysis.Core;


namespace Ellalin.Metrology.Analysis.Interop
{
    [Serializable()]
    public class Point2D
    {
        double x;
        double y;

        ///<summary>
        ///Returns a Interop::Point2D initialized to p
        ///</summary>
        public Point2D(Point2D pt)
        {
            this.x = pt.x;
            this.y = pt.y;
        }

        ///<summary>
        ///Returns a Interop::Point2D initialized to \c x and \c y
        ///</summary>
        public Point2D(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        ///<summary>
        ///Returns a Interop::Point2D initialized to \c x and \c y
        ///</summary>
        public Point2D(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        ///<summary>
        ///Returns a Interop::Point2D
        ///
        /// { 0, 0 }
        ///</summary>
        public Point2D()
        { }

        public unsafe Core.Point2D* GetCoreCopy(Core.Point2D* a)
        {
            NativeMethods.InitCorePoint2D(a, x, y);
            return a;
        }

        ///<summary>
        ///Returns or Sets the \ponting location of the Interop::Point2D on its local
        ///X axis, as an <I><b>double</b></I>.
        ///</summary>
        public double X
        {
            get { return this.x; }

            set { this.x = value; }
        }

        ///<summary>
        ///Returns or Sets the \ponting location of the Interop::Point2D on its local
        ///Y axis, as an <I><b>double</b></I>.
        ///</summary>
        public double Y
        {
            get { return this.y; }

            set { this.y = value; }
        }

        ///<summary>
        ///Returns the Euclidean distance between this Interop::Point2D and Interop::p2.
        ///</summary>
        public double Distance(Point2D p2)
        {
            double disY = this.y - p2.y;
            double disX = this.x - p2.x;
            return Math.Sqrt((disY * disY) + (disX * disX));
        }

        ///<summary>
        ///Rotate a given Interop::Point2D around a given Interop::Point2D by a given
        ///angle in Radians
        ///
        ///Returns Interop::Point2D
        ///</summary>
        public Point2D Rotate(double angle, Point2D center)
        {
            double sinVal = Math.Sin(angle);
            double cosVal = Math.Cos(angle);
            double centerX = center.x;
            double offsetX = this.x - centerX;
            double centerY = center.y;
            double offsetY = this.y - centerY;
            return (new Point2D((offsetX * cosVal) - (offsetY * sinVal) + centerX,
                          offsetY * cosVal + offsetX * sinVal + centerY));
        }

        ///<summary>
        ///Rotate a given Interop::Point2D around the origine by a given
        ///angle in Radians
        ///
        ///Returns Interop::Point2D
        ///</summary>
        public Point2D Rotate(double angle)
        {
            double sinVal = Math.Sin(angle);
            double cosVal = Math.Cos(angle);
            double yPos = this.y;
            double xPos = this.x;
            return (new Point2D((xPos * cosVal) - (yPos * sinVal),
                          xPos * sinVal + yPos * cosVal));
        }

        ///<summary>
        ///Returns whether the Interop::Point2D is empty.
        ///
        ///True if both X and Y are 0, otherwise false.
        ///</summary>
        public bool IsEmpty
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get { 
                if ((this.x == 0) && (this.y == 0) )
                    return true;
                return false;
            }
        }

        ///<summary>
        ///Returns empty Interop::Point2D
        ///
        /// {0,0}
        ///</summary>
        static public Point2D Empty()
        {
            return new Point2D(0,0);
        }

        public override string ToString()
        {
            return "(" + this.x.ToString() + "," + this.y.ToString() + ")";
        }

        ///<summary>
        ///Returns if the given Interop::Point2D equals this Interop::Point2D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(Point2D obj)
        {
            if (ReferenceEquals(obj, null))
                return false;
            if ((this.x == obj.x) && (this.y == obj.y)) 
                return true;
            return false;
        }

        ///<summary>
        /// obj must be a Interop::Point2D
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if (!ReferenceEquals(obj, null) && (this.GetType() == obj.GetType()))
            {
                return this.Equals((Point2D)obj);
            }

            return false;
        }

        ///<summary>
        ///Equal Interop::Point2D objects give the same hash code.
        ///</summary>
        public override int GetHashCode()
        {
            return x.GetHashCode() * 31 + y.GetHashCode();
        }

        ///<summary>
        ///Returns if the given Interop::Point2D is EQUALS this Interop::Point2D
        ///</summary>

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool op_Equality(Point2D p)
        {
            if ((this.x == p.x) && (this.y == p.y)) 
                return true;
            return false;
        }

        ///<summary>
        ///Returns if the given Interop::Point2D equals this Interop::Point2D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static Boolean operator ==(Point2D p1, Point2D p2)
        {
            if (ReferenceEquals(p1, null))
                return ReferenceEquals(p2, null);
            return p1.Equals(p2);
        }

        ///<summary>
        ///Returns !(this Interop::Point2D is Equals given Interop::Point2D)
        ///</summary>

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool op_Inequality(Point2D p)
        {
            if ((this.x == p.x) && (this.y == p.y)) 
                return false;
            return true;
        }

        ///<summary>
        ///Returns if the given Interop::Point2D is not equal to this Interop::Point2D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static Boolean operator !=(Point2D p1, Point2D p2)
        {
            return (p1 == p2) ? false : true;
        }

        ///<summary>
        ///Return this Interop::Point2D after assigning it to given Interop::Point2D.
        ///
        ///Null object does nothing.
        ///</summary>
        public Point2D op_Assign(Point2D p)
        {
            this.x = p.x;
            this.y = p.y;
            return this;
        }
    }

}
