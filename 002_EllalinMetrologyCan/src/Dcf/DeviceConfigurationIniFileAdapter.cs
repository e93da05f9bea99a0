using System.Collections.Generic;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Can.Dcf
{
    /// <summary>
    /// Fills an ini file with the sections of a device configuration.
    /// </summary>
    public sealed class DeviceConfigurationIniFileAdapter
    {
        private DeviceConfigurationIniFileAdapter() { }

        /// <summary>
        /// Adds the sections of the device configuration to the ini file.
        /// </summary>
        /// <param name="iniFile">The ini file to fill.</param>
        /// <param name="deviceConfiguration">The device configuration to write.</param>
        public static void Fill(IniFile iniFile, DeviceConfiguration deviceConfiguration)
        {
            IniSectionCollection iniSectionCollection = new IniSectionCollection();

            iniSectionCollection.Add(FileInfoIniSecConverter.FileInfoToIniSec(deviceConfiguration.FileInformation));
            iniSectionCollection.Add(DeviceInfoIniSecConverter.DevInfoToIniSec(deviceConfiguration.DeviceInformation));
            iniSectionCollection.Add(CommentIniSecConverter.CommentsToIniSec(deviceConfiguration.GetCommentLines()));
            iniSectionCollection.AddRange(ObjectDictionaryIniFileConverter.ODToIniSections(deviceConfiguration.Dictionary));

            foreach (IniSection section in iniSectionCollection)
            {
                iniFile.AddSection(section);
            }

            // Add DeviceCommissioning last because iniFile is
            // shared and DeviceCommissioning is set on CanNode constructor.
            iniFile.AddSection(DeviceCommissioningIniSecConverter.DeviceCommissioningToIniSec(deviceConfiguration.DevCommissioning));
        }
    }
}
