/*
 * Keeps TrcPoint items in a typed collection built on CollectionBaseWithEvents. Add rejects null
 * and duplicate items, and a point can be looked up by the exact objective and zoom position
 * instances it holds. ObjectivePosition and DTObjectivePosition pair an objective with a position
 * id. Each writes itself as a "Position" XML element, and the derived class adds a TurretPosition
 * attribute.
 */
using System.Collections.Generic;
using System.Xml;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class TrcPointCollection : CollectionBaseWithEvents, IEnumerable<TrcPoint>
    {
        #region Construction & Destruction

        public TrcPointCollection() : base()
        { }

        /// <summary>
        /// Points are copied by reference straight into InnerList, bypassing Add's null and
        /// duplicate checks. A null source throws when the foreach starts.
        /// </summary>
        public TrcPointCollection(TrcPointCollection sourceCollection)
            : this()
        {
            foreach (TrcPoint oTrcPoint in sourceCollection)
            {
                this.InnerList.Add(oTrcPoint);
            }
        }

        #endregion Construction & Destruction

        #region Public Methods

        /// <summary>
        /// Duplicates are found through List.Contains, so whatever equality TrcPoint defines
        /// decides what counts as already present. Returns the index the item was added at.
        /// </summary>
        public int Add(TrcPoint value)
        {
            if (object.Equals(null, value))
            {
                throw new System.ArgumentNullException("value");
            }

            if (this.Contains(value))
            {
                throw new System.ArgumentException("Collection already contains the element.", "value");
            }

            return this.List.Add(value);
        }

        /// <summary>
        /// Removing an item that is not in the collection does nothing.
        /// </summary>
        public void Remove(TrcPoint value)
        {
            if (this.Contains(value))
            {
                this.List.Remove(value);
            }
        }

        /// <summary>
        /// Unlike Add, this performs no null or duplicate check.
        /// </summary>
        public void Insert(int index, TrcPoint value)
        {
            this.List.Insert(index, value);
        }

        public bool Contains(TrcPoint value)
        {
            return this.List.Contains(value);
        }

        public int IndexOf(TrcPoint value)
        {
            return this.List.IndexOf(value);
        }

        /// <summary>
        /// Both positions must be the very same instances stored in the point, so an equal but
        /// separate object finds nothing. The first match wins, and null is returned when there is
        /// none.
        /// </summary>
        public TrcPoint GetPointByObjectiveZoomPosition(ObjectivePosition objectivePosition, ZoomPosition zoomPosition)
        {
            foreach (TrcPoint oTrcPoint in this)
            {
                if (object.ReferenceEquals(oTrcPoint.ObjectivePosition, objectivePosition) && object.ReferenceEquals(oTrcPoint.ZoomPosition, zoomPosition))
                {
                    return oTrcPoint;
                }
            }
            return null;
        }

        /// <summary>
        /// Goes through destination.Add, so a point already in the destination throws partway
        /// through and leaves the earlier points copied.
        /// </summary>
        public void CopyTo(TrcPointCollection destination)
        {
            if (object.Equals(null, destination))
            {
                throw new System.ArgumentNullException("destination");
            }

            foreach (TrcPoint oPoint in this.List)
            {
                destination.Add(oPoint);
            }
        }

        /// <summary>
        /// For a non-empty destination, index may range from 0 to Count. For example, with 3 items
        /// and index 3, two source points are appended at positions 3 and 4. Insert does no
        /// duplicate check.
        /// </summary>
        public void CopyTo(TrcPointCollection destination, int index)
        {
            if (destination == null)
            {
                throw new System.ArgumentNullException("destination", "destination is null");
            }
            if (index < 0 || ((destination.Count != 0) && (index > destination.Count)))
            {
                throw new System.ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");
            }

            for (int i = 0; i < this.Count; i++)
            {
                destination.Insert(index + i, this[i]);
            }
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Hides the base indexer with a read-only, typed getter. An item of another type comes
        /// back as null.
        /// </summary>
        public new TrcPoint this[int index]
        {
            get { return this.List[index] as TrcPoint; }
        }

        #endregion Public Properties

        #region IEnumerable<TrcPoint> Members

        /// <summary>
        /// Yields straight from InnerList each time it is enumerated.
        /// </summary>
        public IEnumerator<TrcPoint> GetEnumerator()
        {
            foreach (TrcPoint point in this.InnerList)
            {
                yield return point;
            }
        }

        #endregion IEnumerable<TrcPoint> Members
    }

    public class ObjectivePosition
    {
        #region Construction

        public ObjectivePosition()
        { }

        public ObjectivePosition(Objective objective)
        {
            this.objective = objective;
        }

        #endregion Construction

        #region Public Properties

        public string PositionId
        {
            get { return positionId; }
            set { positionId = value; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Objective must be set before this is called, because its Name is read directly for the
        /// ObjectiveId attribute.
        /// </summary>
        public virtual XmlElement ToXmlElement(XmlDocument doc)
        {
            XmlElement position = doc.CreateElement("Position");

            XmlAttribute attr;
            attr = doc.CreateAttribute("ObjectiveId");
            attr.Value = this.Objective.Name;
            position.Attributes.Append(attr);

            attr = doc.CreateAttribute("PositionId");
            attr.Value = this.PositionId;
            position.Attributes.Append(attr);

            return position;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Returns the objective that was passed in.
        /// </summary>
        public Objective Objective
        {
            get { return this.objective; }
            set { this.objective = value; }
        }

        /// <summary>
        /// Always false for this type.
        /// </summary>
        public bool IsEmpty
        {
            get { return false; }
        }

        private Objective objective = null;
        private string positionId;

        #endregion Public Properties
    }

    /// <summary>
    /// TurretPosition stays at -1 until it is set, whichever constructor is used.
    /// </summary>
    public class DTObjectivePosition : ObjectivePosition
    {
        #region Construction

        public DTObjectivePosition()
        {
            this.position = -1;
        }

        public DTObjectivePosition(Objective objective)
            : base(objective)
        {
            this.position = -1;
        }

        #endregion Construction

        #region Public Properties

        public int TurretPosition
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Adds TurretPosition after the base ObjectiveId and PositionId attributes. The value is
        /// written with int.ToString and no explicit culture.
        /// </summary>
        public override XmlElement ToXmlElement(XmlDocument doc)
        {
            XmlElement positionElement = base.ToXmlElement(doc);

            XmlAttribute positionAttribute = doc.CreateAttribute("TurretPosition");
            positionAttribute.Value = this.TurretPosition.ToString();
            positionElement.Attributes.Append(positionAttribute);

            return positionElement;
        }

        #endregion Public Methods

        private int position = -1;
    }
}
