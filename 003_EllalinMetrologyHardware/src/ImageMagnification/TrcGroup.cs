/*
 * Holds a TrcPointCollection created in the constructor and exposed read-only through Points, so a
 * group always has a point list.
 */
using Ellalin.Metrology.Common.Memory;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class TrcGroup
    {
        private TrcPointCollection TrcPoints;

        public  TrcGroup() : base()
        {
            TrcPoints  = new   TrcPointCollection();
        }

        public TrcPointCollection Points
        {
            get {return(TrcPoints);}
        }
     }
}
