/*
 * Wraps a list of AperturePosition values in a read-only collection and adds a way to find a
 * position's index from its PositionId.
 */
using System;
using System.Collections.Generic;

using Ellalin.Metrology.Common;
using Ellalin.Metrology.Hardware.MotionControl;
using Ellalin.Metrology.Hardware.MotionControl.Motors;
using Ellalin.Metrology.Hardware.MotionControl.StepperMotors;
using Ellalin.Metrology.Hardware.MotionControl.PiezoelectricMotors;

using Ellalin.Can;
using Ellalin.Can.Protocols;
using Ellalin.Can.Protocols.Common;


using Ellalin.Metrology.Hardware.Utility;

namespace Ellalin.Metrology.Hardware.Automation
{
    public class ReadOnlyApertureStopPositionCollection : System.Collections.ObjectModel.ReadOnlyCollection<AperturePosition>
    {
        public ReadOnlyApertureStopPositionCollection(List<AperturePosition> collection)
            : base(collection)
        { }

        /// <summary>
        /// Walks the items in order and returns the first index whose PositionId equals id ignoring
        /// case, so "A1" finds "a1"; returns -1 when nothing matches, including on an empty
        /// collection.
        /// </summary>
        public int IndexOf(string id)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (String.Compare(this[i].PositionId, id, true) == 0)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
