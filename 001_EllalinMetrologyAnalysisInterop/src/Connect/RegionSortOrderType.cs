using System;

namespace Ellalin.Metrology.Analysis.Interop.Connect
{
    /// <summary>
    /// This enumeration defines the method used to sort unconnected regions before attempting
    /// to connect them. There may be uses for sorting by the various modes to best 
    /// achieve connectivity.
    /// </summary>
    [Serializable]
    public enum RegionSortOrderType
    {
        /// Sort the regions by size.
        Size = 0,
		
        /// Sort the regions in ascending order of distance from the start region (i.e., closer first).
        Distance,
    }
}
