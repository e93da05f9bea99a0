using System;
using System.Reflection;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// The device factory for messing around with a number of DS301 device support
    /// classes.
    /// </summary>
    public static class DS301DeviceFactory
    {
        /// <summary>
        /// Creates a DS301 device given the device type.
        /// </summary>
        /// <param name="ds301Type">The device type (NDWheel, FocusStage...)</param>
        /// <param name="deviceConfiguration">The device's configuration from the DCF file.</param>
        /// <param name="canInterface">The device's associated CAN network interface.</param>
        /// <param name="nodeId">The Device's ID on the network.</param>
        /// <returns>The initialized DS301 device.</returns>
		[CLSCompliant(false)]
        public static IDS301Device MakeDS301Device(DS301DeviceType ds301Type, DeviceConfiguration deviceConfiguration,
                                                   ICanInterface canInterface, byte nodeId)
        {
            string eventMessage;
            if (log.IsDebugEnabled)
            {
                eventMessage = string.Format("MakeDS301Device() of type ({0}).", ds301Type);
                log.Debug(eventMessage);
            }

            IDS301Device device = null;
            DS301DeviceType type;
            DS301DeviceAttribute attrib;
            
            // use reflection to retreive all inplementors of IDS301Device
            var implementors = (DS301DeviceImplementorAttribute[])Attribute.GetCustomAttributes(typeof(IDS301Device), typeof(DS301DeviceImplementorAttribute));
            var typeList = new TypeCollection();
            for (int i = 0; i < implementors.Length; i++)
		    {
                typeList.Add(implementors[i].ImplementationType);
            }

            // For each inplementor try to find it's DS301DeviceAttribute.
            // When found check the DeviceType value. If it matches the
            // requested type then we have found our implementing class.
            for (int i = 0, n = typeList.Count; i < n; i++)
		    {
                attrib = (DS301DeviceAttribute) Attribute.GetCustomAttribute(typeList[i], typeof(DS301DeviceAttribute));
                type = attrib.DeviceType;
                if (type == ds301Type)
                {
                    device =(IDS301Device)Activator.CreateInstance(typeList[i], nodeId, deviceConfiguration, canInterface);
                    break;
                }
		    }

            return device;
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(DS301DeviceFactory));
    }
}
