namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Ellalin.Metrology.Common.Collections;
    using Ellalin.Metrology.Common.Logging;

    /// <summary>
    /// A collection of Objective objects. 
    /// </summary>
    public class ObjectiveCollection:CollectionBaseWithEvents, IEnumerable<Objective> 
    {        
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectiveCollection"/> class.
        /// </summary>
        public ObjectiveCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectiveCollection"/> class.
        /// </summary>
        /// <param name="sourceCollection">The source collection.</param>
        public ObjectiveCollection(ObjectiveCollection sourceCollection)
            : this()
        {
            foreach (Objective objective in sourceCollection)
            {
                InnerList.Add(objective);
            }
        }

        /// <summary>
        /// Adds an object to the collection.
        /// </summary>
        /// <param name="value">The Objective to add to the collection.</param>
        /// <returns>For a description of the return value and information about other inherited overloads of Add, see <see cref="M:System.Collections.IList.Add(System.Object)"></see>.</returns>
        public int Add(Objective value)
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

        /// <summary>
        /// Removes the specified value.
        /// </summary>
        /// <param name="value">The Objective based object to remove from the collection.</param>
        public void Remove(Objective value)
        {

            if (Contains(value))
            {
                List.Remove(value);
            }
        }

        /// <summary>
        /// Inserts an Objective based object to the collection.
        /// </summary>
        /// <param name="index">The zero-based index where the Objective object will be inserted.</param>
        /// <param name="value">The Objective object to insert.</param>
        public void Insert(int index, Objective value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Determines whether the Objective exists in the collection.
        /// </summary>
        /// <param name="value">The Objective based objective to seach for in the collection.</param>
        /// <returns>
        /// <c>true</c> if the collection contains the Objective; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(Objective value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Determines whether collection contains an Objective based object with the specified Objective id.
        /// </summary>
        /// <param name="objectiveId">The Objective id.</param>
        /// <returns>
        /// 	<c>true</c> if the collection the Objective based object exists; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(string objectiveId)
        {
            bool isMatch = false;

            // check for invalid input
            if (object.Equals(null, objectiveId))
            {
                return false;
            }

            if (object.Equals(string.Empty, objectiveId))
            {
                return false;
            }

            // check for the matching Objective based object
            foreach (Objective obj in this)
            {
                if (string.Compare(obj.ObjectiveId, objectiveId) == 0)
                {
                    isMatch = true;
                }
            }

            return isMatch;
        }

        /// <summary>
        /// Returns the zero-based index of the Objective in the collection.
        /// </summary>
        /// <param name="value">The Objective to locate in the collection</param>
        /// <returns>
        /// The zero-based index of the Objective in the collection if the 
        /// Objective was found; otherwise, -1.
        /// </returns>
        public int IndexOf(Objective value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Indexes of the specified objective id.
        /// </summary>
        /// <param name="objectiveId">The objective id.</param>
        /// <returns>The zero-based index of the Objective in the collection if the Objective was found; otherwise, -1.</returns>
        public int IndexOf(string objectiveId)
        {
            if (object.Equals(null, objectiveId))
            {
                throw new ArgumentNullException("objectiveId");
            }

            if (objectiveId.Length == 0)
            {
                throw new ArgumentException("Objective id cannot be equal to the empty string.", "objectiveId");
            }

            if (Contains(objectiveId))
            {
                foreach (Objective objective in this)
                {
                    if (string.Compare(objective.ObjectiveId, objectiveId) == 0)
                    {
                        return IndexOf(objective);
                    }
                }
            }
            return -1;

        }

        /// <summary>
        /// Copys the contents of one Objective collection to another.
        /// </summary>
        /// <param name="destination">The destination collection.</param>
        public void CopyTo(ObjectiveCollection destination)
        {
            if (object.Equals(null, destination))
            {
                throw new ArgumentNullException("destination");
            }

            foreach (Objective objective in List)
            {
                destination.Add(objective);
            }
        }

        /// <summary>
        /// Copys a source collection of Objectives to the destination collection 
        /// at the desired start position.
        /// </summary>
        /// <param name="destination">The destination collection.</param>
        /// <param name="index">The insert position.</param>
        public void CopyTo(ObjectiveCollection destination, int index)
        {
            // Check for invalid input
            if (destination == null)
            {
                throw new ArgumentNullException("destination", "destination is null");
            }
            if (index < 0 || (destination.Count != 0 && index > destination.Count))
            {
                throw new ArgumentOutOfRangeException("index",
                                                      index,
                                                      " index is not a valid index in the source");
            }
            // Insert the contents of this collection into the destination
            for (int i = 0; i < Count; ++i)
            {
                destination.Insert((index + i), this[i]);
            }
        }

        /// <summary>
        /// Gets the <see cref="Ellalin.Metrology.Hardware.ImageMagnification.Objective"/> at the specified index.
        /// </summary>
        public Objective this[int index]
        {
          
            get
            {
                return List[index] as Objective;
            }
        }

        /// <summary>
        /// Gets the <see cref="Ellalin.Metrology.Hardware.ImageMagnification.Objective"/> with the specified objective id.
        /// </summary>
        /// <param name="objectiveId">The objective id.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the objective id is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Thrown if the objective id is an empty string.
        /// </exception>
        public Objective this[string objectiveId]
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
                foreach (Objective objective in this)
                {
                    if (string.Compare(objective.ObjectiveId, objectiveId) == 0)
                    {
                        return objective;
                    }
                }
                return null;
            }
        }


        #region IEnumerable<Objective> Members

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerator{T}"/> object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<Objective> GetEnumerator()
        {
            foreach (Objective objective in InnerList)
            {
                yield return objective;
            }
        }

        #endregion

    }
}
