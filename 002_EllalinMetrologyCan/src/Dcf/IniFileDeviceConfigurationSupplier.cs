using System;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Can.Dcf
{
    /// <summary>
    /// Concrete implementation of a device configuration supplier which reads a .ini
    /// file and forms a DCF from the contents.
    /// </summary>
    public class IniFileDeviceConfigurationSupplier : IDeviceConfigurationSupplier
    {
        string fileName;
        public IniFileDeviceConfigurationSupplier()
            : this("")
        {
        }

        public IniFileDeviceConfigurationSupplier(string fileName)
        {
            this.fileName = fileName;
        }

        #region IDeviceConfigurationSupplier Members

        public DeviceConfiguration GetDeviceConfiguration()
        {
            if ((null == fileName) || (fileName.Length == 0))
            {
                throw new InvalidOperationException("filename is invalid");
            }
            DcfReader reader = new DcfReader(fileName);
            return reader.Read();
        }

        #endregion


    }
}
