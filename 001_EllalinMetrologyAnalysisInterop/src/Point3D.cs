using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Ellalin.Metrology.Analysis.Core;


namespace Ellalin.Metrology.Analysis.Interop
{
    [Serializable()]
    public class Point3D
    {
        double x;
        double y;
        double z;

        ///<summary>
        ///Returns a Interop::Point3D initialized to \c x and \c y
        ///</summary>
        public Point3D(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        ///<summary>
        ///Returns a Interop::Point3D initialized to \c x and \c y
        ///</summary>
        public Point3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        ///<summary>
        ///Returns the \ponting location of the Interop::Point3D on its local
        ///X axis, as an <I><b>double</b></I>.
        ///</summary>
        public double X
        {
            get { return this.x; }
        }

        ///<summary>
        ///Returns the \ponting location of the Interop::Point3D on its local
        ///Y axis, as an <I><b>double</b></I>.
        ///</summary>
        public double Y
        {
            get { return this.y; }
        }

        ///<summary>
        ///Returns the \ponting location of the Interop::Point3D on its local
        ///Z axis, as an <I><b>double</b></I>.
        ///</summary>
        public double Z
        {
            get { return this.z; }
        }

        ///<summary>
        ///Returns INTERNAL use: NO_DATA Interop::Point3D
        ///</summary>
        static private Point3D noData = new Point3D(0, 0, double.MaxValue);

        ///<summary>
        ///Returns the nonData value
        ///</summary>
        static public double NoDataValue
        {
            get { return double.MaxValue; }
        }

        ///<summary>
        ///Returns if the given Interop::Point3D is a NoData Interop::Point3D.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        static public bool IsNoData(Point3D val)
        {
            return (val.z >= double.MaxValue) ? true : false;
        }

        ///<summary>
        ///Returns if the given double is a NoData value.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        static public bool IsNoData(double val)
        {
            return (val >= double.MaxValue) ? true : false;
        }

        ///<summary>
        ///Returns if the given Interop::Point3D is a valid Interop::Point3D.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        static public bool IsDataValid(Point3D val)
        {
            return (val.z < double.MaxValue) ? true : false;
        }

        ///<summary>
        ///Returns if the given double is a valid Interop::Point3D.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        static public bool IsDataValid(double val)
        {
            return (val < double.MaxValue) ? true : false;
        }

        ///<summary>
        ///Returns Null Interop::Point3D
        ///</summary>
        static public Point3D NoData
        {
            get
            {
                return noData;
            }
        }

        ///<summary>
        ///Returns whether the Interop::Point3D is empty.
        ///
        ///True if X, Y and Z are all 0, otherwise false.
        ///</summary>
        public bool IsEmpty
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                if ((this.x == 0.0) && (this.y == 0.0) && (this.z == 0.0))
                    return true;
                return false;
            }
        }

        ///<summary>
        ///Returns empty Interop::Point3D
        ///
        /// {0,0,0}
        ///</summary>
        static public Point3D Empty()
        {
            return new Point3D(0, 0, 0);
        }

        public override string ToString()
        {
            if (z < double.MaxValue)
                return "Point3D(" + this.x.ToString() + "," + this.y.ToString() + "," + this.z.ToString() + ")";

            return "Point3D(" + this.x.ToString() + "," + this.y.ToString() + ",Point3D.NoDataValue)";
        }

        ///<summary>
        ///Returns if the given Interop::Point3D equals this Interop::Point3D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool Equals(Point3D obj)
        {
            if (null == obj)
                return false;
            if ((this.x == obj.x) && (this.y == obj.y) && (this.z == obj.z)) 
                return true;
            return false;
        }

        ///<summary>
        /// obj must be a Interop::Point3D
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Equals(object obj)
        {
            if ((null != obj) && (this.GetType() == obj.GetType()))
            {
                return this.Equals((Point3D)obj);
            }

            return false;
        }

        ///<summary>
        ///Returns if the given Interop::Point3D equals this Interop::Point3D.
        ///
        ///Null pointers are equal.
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool op_Equality(Point3D other)
        {
            return Equals(other);
        }

        ///<summary>
        ///Returns !(this Interop::Point3D is Equals given Interop::Point3D)
        ///</summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool op_Inequality(Point3D other)
        {
            return (Equals(other)) ? false : true;
        }

    }

}
