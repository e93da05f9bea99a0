/*
 * A typed collection of ObjectivePosition that can be searched by instance, by objective name, by
 * objective id and by position id. Its generic enumerator reads InnerList, so foreach loops inside
 * the class get ObjectivePosition values directly. Only Add enforces non-null, non-duplicate
 * entries; Insert and the copy constructor do not. The string lookups compare differently:
 * Contains(string) and the string indexer are case-sensitive, while IndexOf(string) and
 * GetObjectivePositionById ignore case.
 */
namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ellalin.Metrology.Common.Collections;

    public class ObjectivePositionCollection : CollectionBaseWithEvents, IEnumerable<ObjectivePosition>
    {
        public ObjectivePositionCollection()
            : base()
        { }

        public ObjectivePositionCollection(ObjectivePositionCollection sourceCollection)
            : this()
        {
            foreach (var toObjectivePosition in sourceCollection)
            {
                // Adding through InnerList skips the null and duplicate checks in Add, so the copy
                // keeps the source's entries as they are. A null source throws
                // NullReferenceException.
                this.InnerList.Add(toObjectivePosition);
            }
        }

        public int Add(ObjectivePosition value)
        {
            if (object.Equals(null, value))
            {
                throw new ArgumentNullException("value");
            }

            if (Contains(value))
            {
                throw new ArgumentException("Collection already contains the element.", "value");
            }

            return List.Add(value);
        }

        public new void Remove(ObjectivePosition value)
        {
            if (Contains(value))
            {
                List.Remove(value);
            }
        }

        public void Insert(int index, ObjectivePosition value)
        {
            List.Insert(index, value);
        }

        public bool Contains(ObjectivePosition value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Returns false for a null or empty name rather than throwing as IndexOf(string) does. It
        /// uses a culture-sensitive, case-sensitive compare against Objective.Name.
        /// </summary>
        public bool Contains(string objectiveName)
        {
            if (object.Equals(null, objectiveName))
            {
                return false;
            }

            if (object.Equals(string.Empty, objectiveName))
            {
                return false;
            }

            foreach (var position in this)
            {
                if (string.Compare(position.Objective.Name, objectiveName) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public int IndexOf(ObjectivePosition value)
        {
            return List.IndexOf(value);
        }

        public int IndexOf(string objectiveName)
        {
            if (object.Equals(null, objectiveName))
            {
                throw new ArgumentNullException("objectiveName");
            }

            if (objectiveName.Length == 0)
            {
                throw new ArgumentException("Objective name cannot be equal to the empty string.", "objectiveName");
            }

            // A case-sensitive match must exist first, and then the first case-insensitive match
            // is returned. For example, the query "obj" against only "OBJ" gives -1, but against
            // ["OBJ","obj"] it gives 0, the index of "OBJ".
            if (this.Contains(objectiveName))
            {
                foreach (var position in this)
                {
                    // make this comparison case insensitive just in case
                    if (string.Compare(position.Objective.Name, objectiveName, true) == 0)
                    {
                        // Scans the list a second time to turn the matched position back into an
                        // index.
                        return this.IndexOf(position);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Compares ignoring case, and returns null when no position matches. Because
        /// string.Compare treats two nulls as equal, a null id matches a position whose PositionId
        /// is null.
        /// </summary>
        public ObjectivePosition GetObjectivePositionById(string positionId)
        {
            foreach (var position in this)
            {
                if (string.Compare(positionId, position.PositionId, true) == 0)
                {
                    return position;
                }
            }

            return null;
        }

        /// <summary>
        /// Only each position's Objective is added to the destination, in list order.
        /// </summary>
        public void CopyTo(ObjectiveCollection destination)
        {
            if (object.Equals(null, destination))
            {
                throw new ArgumentNullException("destination");
            }

            foreach (ObjectivePosition position in this.List)
            {
                destination.Add(position.Objective);
            }
        }

        public void CopyTo(ObjectivePositionCollection destination, int index)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination", "destination is null");
            }

            // The same index rule as CameraModeKeyCollection.CopyTo applies: 0 to the
            // destination's Count, and any non-negative index when the destination is empty.
            if (index < 0 || (destination.Count != 0 && index > destination.Count))
            {
                throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");
            }

            for (int i = 0; i < this.Count; i++)
            {
                destination.Insert(index + i, this[i]);
            }
        }

        public ObjectivePosition this[int index]
        {
            get
            {
                return this.List[index] as ObjectivePosition;
            }
        }

        /// <summary>
        /// Matches Objective.ObjectiveId case-sensitively and returns null when nothing matches. A
        /// null or empty id throws.
        /// </summary>
        public ObjectivePosition this[string objectiveId]
        {
            get
            {
                if (object.Equals(null, objectiveId))
                {
                    throw new ArgumentNullException("objectiveId");
                }

                if (objectiveId.Length == 0)
                {
                    throw new ArgumentException("Objective id cannot be equal to the empty string.", "objectiveId");
                }

                foreach (var position in this)
                {
                    if (string.Compare(position.Objective.ObjectiveId, objectiveId) == 0)
                    {
                        return position;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Hides the non-generic base enumerator, so foreach on a variable of this type yields
        /// typed positions.
        /// </summary>
        public new IEnumerator<ObjectivePosition> GetEnumerator()
        {
            foreach (ObjectivePosition position in this.InnerList)
            {
                yield return position;
            }
        }
    }
}
