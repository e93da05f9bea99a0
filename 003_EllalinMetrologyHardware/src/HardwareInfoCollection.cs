using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Hardware
{
    public class HardwareInfoCollection : ReadOnlyCollection<HardwareInfo>
    {
        public HardwareInfoCollection(List<HardwareInfo> list)
            : base(list)
        {
        }

        /// <summary>
        /// Returns true if the collction contains a hardware item 
        /// with a matching hardware Id.
        /// <note>
        /// hardwareId cannot be null or equal the empty string.
        /// The comparison is a case insentive whole string comparison.
        /// </note>
        /// </summary>
        public bool Contains(string hardwareId)
        {
            if (ReferenceEquals(null, hardwareId))
            {
                return false;
            }

            if (Equals(String.Empty, hardwareId))
            {
                return false;
            }

            foreach (HardwareInfo info in this)
            {
                if (String.Compare(hardwareId, info.HardwareId, /*ignoreCase*/true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public int IndexOf(string hardwareId)
        {
            if (Contains(hardwareId))
            {
                foreach (HardwareInfo info in this)
                {
                    if (String.Compare(hardwareId, info.HardwareId, true) == 0)
                    {
                        return base.IndexOf(info);
                    }
                }
            }

            return -1;
        }

        public HardwareInfo GetHardwareInfoById(string hardwareId)
        {
            if (Contains(hardwareId))
            {
                return this[this.IndexOf(hardwareId)];
            }

            return null;
        }
    }
}
