using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Ellalin.Metrology.Analysis.Core;


namespace Ellalin.Metrology.Analysis.Interop
{
    public class Line2D
    {
        public Line2D(Line2D line)
        {
            start = new Point2D(line.start);
            end = new Point2D(line.end);
        }

        ///<summary>
        ///Returns a Interop::Line2D initialized to first and second
        ///</summary>
        public Line2D(Point2D first, Point2D second)
        {
            start = new Point2D(first);
            end = new Point2D(second);
        }

        readonly Point2D start = new Point2D(double.MaxValue, double.MaxValue);
        readonly Point2D end = new Point2D(double.MaxValue, double.MaxValue);

        ///<summary>
        ///Returns a Interop::Line2D
        ///
        /// { Point2D.Empty(), Point2D.Empty() }
        ///</summary>
        public Line2D()
        {
        }

        ///<summary>
        ///Returns or Sets the starting Point2D of the Interop::Line2D as a
        ///Interop::Point2D.
        ///</summary>
        public Point2D Start
        {
            get { return new Point2D(this.start); }

            set { this.start.op_Assign(value); }
        }

        ///<summary>
        ///Returns or Sets the ending Point2D of the Interop::Line2D as a
        ///Interop::Point2D.
        ///</summary>
        public Point2D End
        {
            get { return new Point2D(this.end); }

            set { this.end.op_Assign(value); }
        }

        public override string ToString()
        {
            return "(" + start.ToString() + "," + end.ToString() + ")";
        }

        ///<summary>
        ///Returns if the given Interop::Line2D equals this Interop::Line2D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(Line2D @object)
        {
            if (!ReferenceEquals(@object, null) && !(this.start.op_Inequality(@object.start)) && !(this.end.op_Inequality(@object.end)))
                return true;
            return false;
        }

        ///<summary>
        /// obj must be a Interop::Line2D
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if (!ReferenceEquals(obj, null) && (this.GetType() == obj.GetType()))
            {
                return this.Equals((Line2D)obj);
            }

            return false;
        }

        ///<summary>
        ///Equal Interop::Line2D objects give the same hash code.
        ///</summary>
        public override int GetHashCode()
        {
            return start.GetHashCode() * 31 + end.GetHashCode();
        }

        ///<summary>
        ///Returns if the given Interop::Line2D is EQUALS this Interop::Line2D
        ///</summary>

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool op_Equality(Line2D line)
        {
            if ((this.start.op_Equality(line.start)) && (this.end.op_Equality(line.end))) 
                return true;
            return false;
        }

        ///<summary>
        ///Returns if the given Interop::Line2D equals this Interop::Line2D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static Boolean operator ==(Line2D l1, Line2D l2)
        {
            if (ReferenceEquals(l1, null))
                return ReferenceEquals(l2, null);
            return l1.Equals(l2);
        }

        ///<summary>
        ///Returns !(this Interop::Line2D is Equals given Interop::Line2D)
        ///</summary>

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool op_Inequality(Line2D line)
        {
            if ((this.start.op_Equality(line.start)) && (this.end.op_Equality(line.end))) 
                return false;
            return true;
        }

        ///<summary>
        ///Returns if the given Interop::Line2D is not equal to this Interop::Line2D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static Boolean operator !=(Line2D l1, Line2D l2)
        {
            return (l1 == l2) ? false : true;
        }

        ///<summary>
        ///Return this Interop::Line2D after assigning it to given Interop::Line2D.
        ///
        ///Null object does nothing.
        ///</summary>
        public Line2D op_Assign(Line2D line)
        {
            this.start.op_Assign(line.start);
            this.end.op_Assign(line.end);
            return this;
        }

    }
}
