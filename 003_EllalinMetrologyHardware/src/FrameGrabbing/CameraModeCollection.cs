using System;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    [Serializable()]
    public class CameraModeCollection : CollectionBaseWithEvents
    {
        /// <summary>
        /// Instantiate an empty collection
        /// </summary>
        public CameraModeCollection() : base()
        {
        }

        /// <summary>
        /// Instantiate a collection by copying the sourceCollection
        /// </summary>
        /// <param name="sourceCollection"></param>
        public CameraModeCollection(CameraModeCollection sourceCollection)
            : this()
        {
            foreach (CameraMode cameraMode in sourceCollection)
            {
                InnerList.Add(cameraMode);
            }
        }


        /// <summary>
        ///  Add a camera mode to the collection.
        /// </summary>
        /// <param name="value">CameraMode</param>
        /// <returns>int Location of added camera mode in the collection</returns>
        public int Add(CameraMode value)
        {
            if (ReferenceEquals(null, value))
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
        /// Remove specified camera mode from the collection.
        /// </summary>
        /// <param name="value">CameraMode to be removed.</param>
        public void Remove(CameraMode value)
        {
            if (Contains(value))
            {
                List.Remove(value);
            }
        }

        /// <summary>
        /// Insert a camera mode at the specified position in the collection.
        /// </summary>
        /// <param name="index">zero based collection position</param>
        /// <param name="value">CameraMode</param>
        public void Insert(int index, CameraMode value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Determine if the collection contains the CameraMode.
        /// </summary>
        /// <param name="value">camera mode of interest.</param>
        /// <returns>true if collection contains, else false</returns>
        public bool Contains(CameraMode value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Determine if the collection contains the camera mode
        /// with the specified modeId.
        /// </summary>
        /// <param name="modeId">The identifier of the camera 
        /// mode of interest.</param>
        /// <returns>true if the identifer is in the collection,
        /// false if it is not.</returns>
        public bool Contains(int modeId)
        {
            foreach (CameraMode cameraMode in this)
            {
                if (modeId == cameraMode.ModeId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determine if the collection contains the camera mode
        /// with the specified modeName.
        /// </summary>
        /// <param name="modeName"> modeName of the camera mode of interest.</param>
        /// <returns>true if the identifer is in the collection, false if it is not.</returns>
        /// <note>
        /// UltraHigh
        /// UHbinned
        /// High
        /// Medium
        /// Low
        /// </note>
        public bool Contains(string modeName)
        {
            if (ReferenceEquals(null, modeName))
            {
                return false;
            }

            if (Equals(String.Empty, modeName))
            {
                return false;
            }

            foreach (CameraMode camera in this)
            {
                if (modeName.Equals(camera.Name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Indexer to return the a reference the camera mode
        /// at a particular index in the collection.
        /// </summary>
        public CameraMode this[int index]
        {
            get 
            {
                return List[index] as CameraMode;
            }
        }

        /// <summary>
        /// Indexer to return a reference to the camera mode with
        /// the specified name.
        /// </summary>
        public CameraMode this[string modeName]
        {
            get
            {
                if (ReferenceEquals(null, modeName))
                {
                    throw new ArgumentNullException("nodeId");
                }

                if (modeName.Length == 0)
                {
                    throw new ArgumentException( "Parameter cannot be equal to the empty string.", "mode name");
                }

                foreach (CameraMode camera in this)
                {
                    if (modeName.Equals(camera.Name))
                    {
                        return camera;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Returns a reference to the camera mode with the specified setting
        /// as long as this mode is in the collection.
        /// </summary>
        /// <param name="modeId"></param>
        /// <returns>A reference to the camera mode if found else returns null.</returns>
        public CameraMode GetModeById(int modeId)
        {
            foreach (CameraMode camera in this)
            {
                if (modeId == camera.ModeId)
                {
                    return camera;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the zero based index of the camera mode with the specified setting
        /// </summary>
        /// <param name="value"> The camera mode of interest.</param>
        /// <returns>Returns a zero based index. </returns>
        public int IndexOf(CameraMode value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Returns the position of the camera mode with the
        /// specified identifier.
        /// </summary>
        /// <param name="modeId">The modeId of the camera mode.</param>
        /// <returns>The 
        /// zero based index of the camera mode in the collection.</returns>
        public int IndexOf(int modeId)
        {
            if (Contains(modeId))
            {
                foreach (CameraMode camera in this)
                {
                    if (modeId == camera.ModeId)
                    {
                        return IndexOf(camera);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the position of the camera mode with the
        /// specified name.
        /// </summary>
        /// <param name="modeName">The name of the camera mode of interest.</param>
        public int IndexOf(string modeName)
        {
            if (Contains(modeName))
            {
                foreach (CameraMode camera in this)
                {
                    if (modeName.Equals(camera.Name))
                    {
                        return IndexOf(camera);
                    }
                }
            }

            return -1;
        }

        public void CopyTo(CameraModeCollection destination)
        {
            if (ReferenceEquals(null, destination))
            {
                throw new ArgumentNullException("destination");
            }

            foreach (CameraMode camera in List)
            {
                destination.Add(camera);
            }
        }

        public void CopyTo(CameraModeCollection destination, int index)
        {
            if (destination == null)
                throw new ArgumentNullException("destination", "destination is null");
            if ((index < 0) || (destination.Count != 0 && index > destination.Count))
                throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");

            for (int i = 0; i < Count; i++)
                destination.Insert(index + i, this[i]);
        }
    }
}
