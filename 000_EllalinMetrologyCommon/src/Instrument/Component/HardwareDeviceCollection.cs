namespace Ellalin.Metrology.Instrument.Interfaces.Component
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The hardware devices of an instrument, looked up by position or by id string.
    /// </summary>
    public class HardwareDeviceCollection : Collection<IHardwareDevice>
    {
        /// <summary>
        /// Gets the first device whose DeviceIdString equals the id (case-insensitive), or null.
        /// </summary>
        public IHardwareDevice this[string deviceIdString]
        {
            get
            {
                foreach (IHardwareDevice device in this.Items)
                {
                    if (device != null
                        && string.Equals(device.DeviceIdString, deviceIdString, StringComparison.OrdinalIgnoreCase))
                    {
                        return device;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Adds every device of this collection to the target collection.
        /// </summary>
        public void CopyTo(HardwareDeviceCollection target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            foreach (IHardwareDevice device in this.Items)
            {
                target.Add(device);
            }
        }
    }
}
