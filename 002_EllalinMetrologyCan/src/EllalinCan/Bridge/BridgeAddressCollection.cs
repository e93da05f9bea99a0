/*
 * Holds BridgeAddress items in an event-raising collection and adds a CopyTo that inserts this
 * collection's items into another collection, starting at a chosen position.
 */
using System;
using System.Xml.Serialization;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
	/// <summary>
	/// Collection of bridge addresses.
	/// </summary>
	public class BridgeAddressCollection : CollectionWithEvents<BridgeAddress>
	{	    
        #region methods
		// needs to be public for serialization
		public void CopyTo(BridgeAddressCollection destination, int index)
		{
			if(destination == null)
				throw new ArgumentNullException("destination", "destination is null");
			// The index may equal destination.Count, which appends; e.g. a destination holding 3
			// items accepts 0 through 3. When destination is empty, this check accepts any
			// non-negative index.
			if(index < 0 || (destination.Count != 0 && index > destination.Count))
				throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");
			for(int i = 0; i < Count; ++i)			
				destination.Insert(index + i, this[i]);
			
		}
        #endregion methods
	}
}
