using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ellalin.Metrology.Analysis;
namespace Ellalin.Metrology.Analysis.Interop.Regions
{
    /// <summary>
    /// Provides storage for Point2D objects.
    /// </summary>
    [Serializable]
    public class PointCollection : IEnumerable
    {
        private ArrayList points;
        
        /// <summary>
        /// </summary>
        public PointCollection(int capacity)
        {
            this.points = new ArrayList(capacity);
        }

        /// <summary>
        /// </summary>
        public PointCollection()
        {
            this.points = new ArrayList();
        }

        /// <summary>
        /// Adds a Point2D object to the collection.
        /// </summary>
        public virtual int Add(Point2D value)
        {
            return this.points.Add(value);
        }

        /// <summary>
        /// Clears all elements of the collection.
        /// </summary>
        public void Clear()
        {
            this.points.Clear();
        }

        /// <summary>
        /// Checks the collection to see if the argument Point2D object is a member of it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(Point2D value)
        {
            return this.points.Contains(value);
        }
        
        /// <summary>
        /// Provides an enumerator for the collection.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return this.points.GetEnumerator();
        }
        
        /// <summary>
        /// Returns the index number of the argument Point2D object.
        /// If the object is not a member of this collection, returns -1.
        /// </summary>
        public int IndexOf(Point2D value)
        {
            return this.points.IndexOf(value);
        }

        /// <summary>
        /// Inserts a Point2D element at the specified index position in the collection.
        /// </summary>
        public void Insert(int index, Point2D value)
        {
            this.points.Insert(index, value);
        }
        
        /// <summary>
        /// Removes the argument Point2D object from the collection.
        /// </summary>
        public void Remove(Point2D value)
        {
            this.points.Remove(value);
        }
        
        /// <summary>
        /// Removed the Point2D element at the specified index position in the collection.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.points.RemoveAt(index);
        }

        /// <summary>
        /// The number of Point2D elements currently in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this.points.Count;
            }
        }
        
        /// <summary>
        /// Gets or sets the Point2D object at the specified index position.
        /// </summary>
        public Point2D this[int index]
        {
            get
            {
                return (Point2D)this.points[index];
            }
            set
            {
                this.points[index] = value;
            }
        }
    }
    
    /// <summary>
    /// Provides storage for Shape objects.
    /// </summary>
    [Serializable]
    public class ShapeCollection : IEnumerable
    {
        private ArrayList points;
        
        /// <summary>
        /// </summary>
        public ShapeCollection(int capacity)
        {
            this.points = new ArrayList(capacity);
        }

        /// <summary>
        /// </summary>
        public ShapeCollection()
        {
            this.points = new ArrayList();
        }

        /// <summary>
        /// Adds a Shape object to the collection.
        /// </summary>
        public virtual int Add(Shape value)
        {
            return this.points.Add(value);
        }

        /// <summary>
        /// Clears all elements of the collection.
        /// </summary>
        public void Clear()
        {
            this.points.Clear();
        }

        /// <summary>
        /// Checks the collection to see if the argument Shape object is a member of it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(Shape value)
        {
            return this.points.Contains(value);
        }
        
        /// <summary>
        /// Provides an enumerator for the collection.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return this.points.GetEnumerator();
        }
        
        /// <summary>
        /// Returns the index number of the argument Shape object.
        /// If the object is not a member of this collection, returns -1.
        /// </summary>
        public int IndexOf(Shape value)
        {
            return this.points.IndexOf(value);
        }

        /// <summary>
        /// Inserts a Shape element at the specified index position in the collection.
        /// </summary>
        public void Insert(int index, Shape value)
        {
            this.points.Insert(index, value);
        }
        
        /// <summary>
        /// Removes the argument Shape object from the collection.
        /// </summary>
        public void Remove(Shape value)
        {
            this.points.Remove(value);
        }
        
        /// <summary>
        /// Removed the Shape element at the specified index position in the collection.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.points.RemoveAt(index);
        }

        /// <summary>
        /// The number of Shape elements currently in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this.points.Count;
            }
        }
        
        /// <summary>
        /// Gets or sets the Shape object at the specified index position.
        /// </summary>
        public Shape this[int index]
        {
            get
            {
                return (Shape)this.points[index];
            }
            set
            {
                this.points[index] = value;
            }
        }
    }
    
    /// <summary>
    /// This is the base class for all shape types the X0 and Y0 define the upper left corner of the shape's bounding rectangle.  
    /// The width and height define the width and height of the shapes bounding rectangle.
    /// Rotation occurs about the shapes center.
    /// </summary>
    [Serializable]
    public class RectangularShape : Shape
    {
        private double x0;
        private double y0;
        private double width;
        private double height;

        /// <summary>
        /// Scales the this instance of Ellalin.Metrology.Analysis.Interop.Regions.RectangularShape by the scale factor, given in percent.
        /// </summary>
        /// <param name="scale"></param>
        protected override void PerformScale(double scale)
        {
            double num = scale / 100.0;
            this.width = this.width * num;
            this.height = this.height * num;
        }

        /// <summary>
        /// Translates the shape by x and y.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        protected override void ApplyOffset(double x, double y)
        {
            this.x0 = this.x0 + x;
            this.y0 = this.y0 + y;
        }

        /// <summary>
        /// Constructs a new instance of Ellalin.Metrology.Analysis.Interop.Regions.RectangularShape class.
        /// </summary>
        public RectangularShape()
        {

        }

        private void ReleaseResources()
        {

        }

        /// <summary>
        /// Gets or sets the X0 coordinate of a bounding rectangle describing this shape.
        /// </summary>
        public double X0
        {
            get
            {
                return this.x0;
            }
            set
            {
                this.x0 = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y0 coordinate of a bounding rectangle describing this shape.
        /// </summary>
        public double Y0
        {
            get
            {
                return this.y0;
            }
            set
            {
                this.y0 = value;
            }
        }

        /// <summary>
        /// Gets or sets the Width of a bounding rectangle describing this shape.
        /// Width is made non-negative.
        /// </summary>
        public double Width
        {
            get
            {
                return this.width;
            }
            set
            {
                double num;
                num = value;
                if (num < 0.0)
                {
                    num = -value;
                    this.x0 = this.x0 - num;
                }
                this.width = num;
            }
        }
        
        /// <summary>
        /// Gets or sets the Height of a bounding rectangle describing this shape.
        /// Height is made non-negative.
        /// </summary>
        public double Height
        {
            get
            {
                return this.height;
            }
            set
            {
                double num;
                num = value;
                if (num < 0.0)
                {
                    num = -value;
                    this.y0 = this.y0 - num;
                }
                this.height = num;
            }
        }

        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {

                }
                return;
            }

            base.Dispose(false);
        }
    }
    
    /// <summary>
    /// This class defines a shape external type  used to store control points that define a polygon shape.
    /// </summary>
    [Serializable]
    public class FreeFormShape : Shape
    {
        private PointCollection points;

        /// <summary>
        /// Constructs a new instance of EllalinAnalysis.Interop.Regions.FreeFormShape class.
        /// </summary>
        public FreeFormShape()
        {
            bool success = false;
            try
            {
                this.points = new PointCollection(100);
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// Clears and releases the control points of this shape.
        /// </summary>
        private void ReleaseResources()
        {
            PointCollection collection = this.points;
            if (collection != null)
            {
                collection.Clear();
                this.points = null;
            }
        }
        
        /// <summary>
        /// Gets the PointCollection that defines the Shape.
        /// </summary>
        public PointCollection Points
        {
            get
            {
                return this.points;
            }
        }
        
        /// <summary>
        /// Compares this instance of EllalinAnalysis.Interop.Regions.FreeFormShape to another.
        /// Returns true if the object state of this instance is identical to the argument instance.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(Shape obj)
        {
            bool result;
            if (base.Equals(obj))
            {
                if (this.points.Count != (obj as FreeFormShape).points.Count)
                {
                    return false;
                }
                int i = 0;
                while (i < this.points.Count)
                {
                    Point2D point = this.points[i];
                    Point2D otherPoint = (obj as FreeFormShape).points[i];
                    if (!object.Equals(point.X, otherPoint.X))
                    {
                        return false;
                    }
                    if (!object.Equals(point.Y, otherPoint.Y))
                    {
                        return false;
                    }
                    i++;
                }
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        
        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }

            base.Dispose(false);
        }
    }
    
    /// <summary>
    /// Defines a rectangular shape.  
    /// The X0 and Y0 define the upper left point of the bounding rectangle, the Width and Height the size of the bounding rectange.  
    /// Rotation occurs about the center.
    /// <seealso cref="Ellalin.Metrology.Analysis.Interop.Regions.RectangularShape"/>
    /// </summary>
    [Serializable]
    public class RectangleShape : RectangularShape
    {
        private void ReleaseResources()
        {
            
        }
        
        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {

                }
                return;
            }

            base.Dispose(false);
        }
    }
    
    /// <summary>
    /// Defines a rectangular shape whose height and width are constrained to be equal.
    /// The X0 and Y0 values define the upper left point of the bounding rectangle, the Width and Height the size of the bounding rectange.
    /// Rotation occurs about the center.
    /// <seealso cref="Ellalin.Metrology.Analysis.Interop.Regions.RectangularShape"/>
    /// </summary>
    [Serializable]
    public class SquareShape : RectangularShape
    {
        private void ReleaseResources()
        {
            
        }
        
        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {

                }
                return;
            }

            base.Dispose(false);
        }
    }
    
    /// <summary>
    /// CircularShape extends the Ellalin.Metrology.Analysis.Interop.Regions.RectangualrShape class. 
    /// It defines a circular shape whose height and width are constrained to be equal.
    /// The X0 and Y0 define the upper left point of the bounding rectangle, the Width and Height the size of the bounding rectange.
    /// Rotation occurs about the center.
    /// </summary>
    [Serializable]
    public class CircularShape : RectangularShape
    {
        private void ReleaseResources()
        {
            
        }
        
        /// <summary>
        /// Gets or sets the CenteredPoint of the circular shape.
        /// </summary>
        public Point2D CenterPoint
        {
            get
            {
                return new Point2D(base.Width * 0.5 + base.X0, base.Height * 0.5 + base.Y0);
            }
            set
            {
                base.X0 = value.X - base.Width * 0.5;
                base.Y0 = value.Y - base.Height * 0.5;
            }
        }
        
        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {

                }
                return;
            }

            base.Dispose(false);
        }
    }
    
    /// <summary>
    /// Defines a circular shape whose centerpoint is identified by specifying the leftmost point of the bounding rectangle in EllalinAnalysis.Interop.Regions.CircularShape.X0 and the center of the height of the bounding rectangle EllalinAnalysis.Interop.Regions.CircularShape.Y0.
    /// The circle's diameter is defined by the width of the bounding rectangle EllalinAnalysis.Interop.Regions.CircularShape.Width.
    /// No rotation is possible.
    /// <seealso cref="Ellalin.Analysis.Interop.Regions"/>
    /// </summary>
    [Serializable]
    public class CircleSideShape : CircularShape
    {
        private void ReleaseResources()
        {
            
        }

        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {

                }
                return;
            }

            base.Dispose(false);
        }
    }
    
    /// <summary>
    /// Defines a circular shape whose centerpoint is identified by specifying the center point of the bounding rectangle in X0 and Y0.
    /// The circle's diameter is defined by the width of the bounding rectangle EllalinAnalysis.Interop.Regions.CircularShape.Width.
    /// No rotation is possible.
    /// See <seealso cref="Ellalin.Analysis.Interop.Regions">Regions Namespace</seealso>
    /// </summary>
    [Serializable]
    public class CircleCenterShape : CircularShape
    {
        private void ReleaseResources()
        {
            
        }

        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {

                }
                return;
            }

            base.Dispose(false);
        }
    }
    
    /// <summary>
    /// Defines an ellipse shape.
    /// The X0 and Y0 define the upper left point of the bounding rectangle, the Width and Height the size of the bounding rectange.
    /// Rotation is possible.
    /// <seealso cref="Ellalin.Analysis.Interop.Regions.RectangularShape"/>
    /// </summary>
    [Serializable]
    public class EllipseShape : RectangularShape
    {        
        private void ReleaseResources()
        {
            
        }
        
        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {

                }
                return;
            }

            base.Dispose(false);
        }
    }
    
    /// <summary>
    /// This class defines a closed curve.  
    /// Rotation occurs about the centerpoint.  
    /// The control points may be used individually to align with features.  
    /// <seealso cref="Ellalin.Analysis.Interop.Regions.FreeFormShape"/>
    /// </summary>
    [Serializable]
    public class ClosedCurveShape : FreeFormShape
    {
        /// <summary>
        /// Constructs a new instance of Ellalin.Metrology.Analysis.Interop.Regions.ClosedCurveShape class.
        /// </summary>
        public ClosedCurveShape()
        {
            
        }

        private void ReleaseResources()
        {
            
        }
        
        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {

                }
                return;
            }

            base.Dispose(false);
        }
    }
    
    /// <summary>
    /// Defines a free form polygonal shape.
    /// </summary>
    [Serializable]
    public class PolygonShape : FreeFormShape
    {
        /// <summary>
        /// Constructs a new instance of Ellalin.Metrology.Analysis.Interop.Regions.PolygonShape class.
        /// </summary>
        public PolygonShape()
        {
            
        }

        private void ReleaseResources()
        {
            
        }
        
        /// <summary>
        /// Releases the managed resources maintained by this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {

                }
                return;
            }

            base.Dispose(false);
        }
    }
}

namespace Ellalin.Metrology.Analysis.Interop.Regions.Loader
{
    
    /// <summary>
    /// Xml serializable version of the <seealso cref="Ellalin.Analysis.Interop.Regions.Point2D">Ellalin.Analysis.Interop.Regions.Point2D</seealso> structure used during loading from a file.
    /// </summary>
    public class Point
    {
        /// <summary>
        /// The X location
        /// </summary>
        [XmlAttribute]
        public double X;
        /// <summary>
        /// The Y location
        /// </summary>
        [XmlAttribute]
        public double Y;
        /// <summary>
        /// Constructs a new <see cref="Ellalin.Metrology.Analysis.Interop.Regions.Loader.Point">Ellalin.Metrology.Analysis.Interop.Regions.Loader.Point</see> instance.
        /// </summary>
        public Point() { }
    }
    
    /// <summary>
    /// Serializable version of the <seealso cref="Ellalin.Analysis.Interop.Regions.Loader.Shape">Ellalin.Analysis.Interop.Regions.Loader.Shape</seealso> used during loading from a file.  Is in turn converted to type <seealso cref="Ellalin.Analysis.Interop.Regions.Shape">Ellalin.Analysis.Interop.Regions.Shape</seealso>.
    /// </summary>
    public class Shape
    {
        /// <summary>
        /// The serializable version of the shape type.
        /// </summary>
        [XmlAttribute]
        public string Type;
        /// <summary>
        /// Shape's filled property.
        /// </summary>
        [XmlAttribute]
        public string Filled;
        /// <summary>
        /// Shape's rotation about the center of the bounding rectangle.
        /// </summary>
        [XmlAttribute]
        public string Rotation;
        /// <summary>
        /// The X location of a shape's upper left corner.
        /// </summary>
        [XmlAttribute]
        public string X0;
        /// <summary>
        /// The Y location of a shapes' upper left corner.
        /// </summary>
        [XmlAttribute]
        public string Y0;
        /// <summary>
        /// The shape's width.
        /// </summary>
        [XmlAttribute]
        public string Width;
        /// <summary>
        /// The shape's height.
        /// </summary>
        [XmlAttribute] 
        public string Height;
        /// <summary>
        /// A list of the ROIs that should be applied the shape in a subsequent operation.
        /// </summary>
        [XmlArray(Form = XmlSchemaForm.Unqualified), XmlArrayItem("ROI", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
        public string[] RoiList;
        /// <summary>
        /// The control points for a Ellalin.Metrology.Analysis.Interop.Regions.FreeFormShape
        /// </summary>
        [XmlElement("Point", Form = XmlSchemaForm.Unqualified)]
        public Ellalin.Metrology.Analysis.Interop.Regions.Loader.Point[] Points;
        /// <summary>
        /// Constructs an instance of Ellalin.Analysis.Interop.Regions.Loader.Shape class.
        /// </summary>
        public Shape() 
        {
            Type = null;
            Filled = null;
            Rotation = null;
            X0 = null;
            Y0 = null;
            Width = null;
            Height = null;
            Points = null;
            RoiList = null;
        }
    }
    
    /// <summary>
    /// Encapsulates one or more Ellalin.Analysis.Interop.Regions.Loader.Shapes, each of which is stored as a 
    /// Ellalin.Analysis.Interop.Regions.Loader.Shape structure until all are read, then converted to one
    /// instance of a Ellalin.Analysis.Interop.Regions.Shape per stored Shape.
    /// </summary>
    [XmlRoot(ElementName = "Regions", Namespace = "", IsNullable = false)]
    public class Region
    {
        /// <summary>
        /// A list of the names of any ROIs maintained by the analysis module.
        /// This should correspond to the list placed in <seealso cref="Ellalin.Analysis.Interop.Regions.Region.ActiveRoiList" /> at save time.
        /// In order to be applied, the intersection of any ROIs in this list with <seealso cref="Ellalin.Analysis.Interop.Regions.Regions.ActiveRoiList" />
        /// must be non-empty.
        /// </summary>
        [XmlArray(Form = XmlSchemaForm.Unqualified), XmlArrayItem("ROI", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
        public string[] RoiList;
        /// <summary>
        /// An array of EllalinAnalysis.Interop.Regions.Loader.Shapes, each generally converted to a single instance of a EllalinAnalysis.Interop.Regions.Shape.
        /// </summary>
        [XmlArray(Form = XmlSchemaForm.Unqualified), XmlArrayItem("Shape", Form=XmlSchemaForm.Unqualified, IsNullable = false)]
        public Ellalin.Metrology.Analysis.Interop.Regions.Loader.Shape[] Shapes;

        /// <summary>
        /// Constructs an instance of EllalinAnalysis.Interop.Regions.Loader.Regions class.
        /// </summary>
        public Region() 
		{
            RoiList = null;
            Shapes = null;
        }
    }
}
