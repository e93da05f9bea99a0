using System;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// An attribute that is applied to classes to tell the factory what type of DS301 device is associated with the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DS301DeviceAttribute : Attribute
    {
        private DS301DeviceType ds301DeviceType;

        public DS301DeviceAttribute(DS301DeviceType deviceType)
        {
            this.ds301DeviceType = deviceType;
        }

        public DS301DeviceType DeviceType
        {
            get { return ds301DeviceType; }
        }
    }
}
