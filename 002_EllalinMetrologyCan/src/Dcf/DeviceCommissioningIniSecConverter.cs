/*
 * Turns a device's commissioning values into one ini section for a DCF ini file, with each value
 * written as a key in a fixed order.
 */
using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Dcf
{
    /// <summary>
    /// Converter of DeviceCommissioning to IniSection.
    /// </summary>
    public sealed class DeviceCommissioningIniSecConverter
    {
        /// <summary>
        /// The class only offers its static method, so the private constructor means no instance is
        /// ever made.
        /// </summary>
        private DeviceCommissioningIniSecConverter() { }

        /// <summary>
        /// Makes an additional device commissioning section for ini file dcf.
        /// </summary>
        /// <param name="deviceCommissioningInfo">The device commissioning information.</param>
        /// <returns>The device commissioning section.</returns>
        public static IniSection DeviceCommissioningToIniSec(DeviceCommissioning deviceCommissioningInfo)
        {
            IniSection deviceCommissioning = new IniSection("DeviceComissioning", string.Empty);

            // Numeric values use their default ToString, so the node ID is written in decimal; for
            // example, node 0x20 is written as "32".
            deviceCommissioning.AddKey("NodeID", deviceCommissioningInfo.NodeId.ToString());
            deviceCommissioning.AddKey("NodeName", deviceCommissioningInfo.NodeName);
            deviceCommissioning.AddKey("BaudRate", deviceCommissioningInfo.BaudRate.ToString());
            deviceCommissioning.AddKey("NetNumber", deviceCommissioningInfo.NetNumber.ToString());
            deviceCommissioning.AddKey("NetworkName", deviceCommissioningInfo.NetworkName);
            // CanOpenManager goes through DictionaryEntryConverter.ToString rather than its own
            // ToString, unlike the other non-string keys.
            deviceCommissioning.AddKey("CanOpenManager",
                DictionaryEntryConverter.ToString(deviceCommissioningInfo.CanOpenManager));
            deviceCommissioning.AddKey("SerialNumber", deviceCommissioningInfo.SerialNumber.ToString());

            return deviceCommissioning;
        }
    }
}
