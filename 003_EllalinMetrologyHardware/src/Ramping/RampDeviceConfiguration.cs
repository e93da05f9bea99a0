/*
 * Gathers the device settings that ramping uses for each technique: scanning, PMI, FTPSI and
 * digital scanning. When it is built from a RampDeviceConfigurationSection, each sub-section that
 * is present is wrapped in its matching device configuration type, and the rest stay null. All
 * four values can also be replaced through internal setters.
 */
using Ellalin.Metrology.Hardware.Ramping;
using Ellalin.Metrology.Hardware.Cameras;

using System.Configuration; // for ConfigurationManager
using Ellalin.Metrology.Hardware.Ramping.Configuration;

using Ellalin.Metrology.Common;
using Ellalin.Metrology.Hardware.ImageMagnification;
using Ellalin.Metrology.Can;


#pragma warning disable

namespace Ellalin.Metrology.Hardware.Ramping
{
    public class RampDeviceConfiguration
    {
        ScanDeviceConfiguration scanningConfiguration;
        PmiDeviceConfiguration pmiConfiguration;
        FtpsiDeviceConfiguration ftpsiConfiguration;
        DigitalScanDeviceConfiguration digitalScanningConfiguration;

        /// <summary>
        /// Leaves all four configurations null until they are assigned.
        /// </summary>
        public RampDeviceConfiguration()
        {

        }

        public RampDeviceConfiguration(RampDeviceConfigurationSection section) : this ()
        {
            this.InitializeWithConfiguration(section);            
        }
        
        /// <summary>
        /// Each sub-section is checked for null, so a section that leaves out a technique leaves
        /// that property null, and callers must check before using it.
        /// </summary>
        void InitializeWithConfiguration(RampDeviceConfigurationSection section)        
        {
            if(null != section.ScanConfiguration)
            {
                scanningConfiguration = new ScanDeviceConfiguration(section.ScanConfiguration);
            }

            if (null != section.PmiConfiguration)
            {
                pmiConfiguration = new PmiDeviceConfiguration(section.PmiConfiguration);
            }

            if (null != section.DigitalScanConfiguration)
            {
                digitalScanningConfiguration = new DigitalScanDeviceConfiguration(section.DigitalScanConfiguration);
            }
        }

        public ScanDeviceConfiguration ScanningConfiguration
        {
            get { return scanningConfiguration; }
            internal set { scanningConfiguration = value; }
        }
        public PmiDeviceConfiguration PmiConfiguration
        {
            get { return pmiConfiguration; }
            internal set { pmiConfiguration = value; }
        }

        /// <summary>
        /// The section constructor does not fill this value, so it stays null unless it is assigned
        /// through this internal setter.
        /// </summary>
        public FtpsiDeviceConfiguration FtpsiConfiguration
        {
            get { return ftpsiConfiguration; }
            internal set { ftpsiConfiguration = value; }
        }

        public DigitalScanDeviceConfiguration DigitalScanningConfiguration
        {
            get { return digitalScanningConfiguration; }
            internal set { digitalScanningConfiguration = value; }
        }
    }
}
