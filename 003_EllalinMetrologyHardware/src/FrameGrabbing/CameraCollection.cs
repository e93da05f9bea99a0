using System;

using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
   [Serializable]
   [CLSCompliant(false)]
   public class CameraCollection : CollectionWithEvents<ICamera>
   {
      public CameraCollection()
         : this(true, true) { }

      public CameraCollection(bool allowNull, bool allowDuplicates)
         : base(allowNull, allowDuplicates) { }

      /// <summary>
      /// Determines if a camera with the specified name is contained in the collection.
      /// </summary>
      /// <param name="cameraName">camera name</param>
      /// <returns> true if camera is in the collection, false otherwise </returns>
      public bool Contains(string cameraName)
      {
         if(Object.Equals(null, cameraName))
            return false;

         if(0 == cameraName.Length)
            return false;

         foreach(ICamera camera in this)
         {
            if(cameraName.Equals(camera.CameraName)) return true;
         }                    	
         return false;
      }

      /// <summary>
      /// Determines if a camera with the specified id is contained in the collection.
      /// </summary>
      /// <param name="cameraId">camera id</param>
      /// <returns> true if camera is in the collection, false otherwise </returns>
      public bool Contains(uint cameraId)
      {
         if(Object.Equals(null, cameraId))
            return false;

         foreach(ICamera camera in this)
         {
            if(cameraId.Equals(camera.CameraId)) return true;
         }         
         return false;
      }

      /// <summary>
      /// Gets the camera with the specified name.
      /// </summary>
      /// <remarks>
      /// If the camera name is null or empty then an exception is thrown.
      /// If no camera with that name is in the collection then null is returned.
      /// </remarks>
      /// <param name="cameraName">
      /// The name of the camera.
      /// </param>
      /// <returns>
      /// The camera.
      /// </returns>
      public ICamera this[string cameraName]
      {
         get
         {
            if(Object.Equals(null, cameraName))
               throw new ArgumentNullException("cameraName");

            if(0 == cameraName.Length)
               throw new ArgumentException("Parameter cannot be equal to the empty string.", "cameraName");
            
            foreach(ICamera camera in this)
            {
               if(cameraName.Equals(camera.CameraName)) 
                  return camera;
            }
                      
            return null;
         }
      }

      /// <summary>
      /// gets the index of the specified camera. if camera is not found, -1 is returned.
      /// </summary>
      /// <param name="cameraName"></param>
      /// <returns>int index</returns>
      public int IndexOf(string cameraName)
      {
         if(Contains(cameraName))
         {
            foreach(ICamera camera in this)
            {
               if(cameraName.Equals(camera.CameraName))
                  return this.IndexOf(camera);
            }
         }
         return -1;
      }
      
      /// <summary>
      /// gets the index of the specified camera. if camera is not found, -1 is returned.
      /// </summary>
      /// <param name="cameraId"></param>
      /// <returns>int index</returns>
      public int IndexOf(uint cameraId)
      {
         if(Contains(cameraId))
         {
            foreach(ICamera camera in this)
            {
               if(cameraId.Equals(camera.CameraId))
                  return this.IndexOf(camera);
            }
         }
         return -1;
      }

      /// <summary>
      /// The CopyTo method Copies this source collection into the destination collection 
      /// at the specified index.
      /// </summary>
      /// <param name="destination"> the destination collection</param>
      /// <param name="index">the starting index where the source items will go in the destination</param>      
      public void CopyTo(CameraCollection destination,int index)
      {
         if(null == destination)
         {
            throw new ArgumentNullException("destination","destination is null");                         
         }         

         if(index < 0 || (destination.Count!=0 && index > destination.Count))
         {
            throw new ArgumentOutOfRangeException("index",index," index is not a valid index in the source");
         }

         for(int i = 0; i< this.Count; i++)
         {
            destination.Insert(index+i,this[i]);
         }
      }
   }
}
