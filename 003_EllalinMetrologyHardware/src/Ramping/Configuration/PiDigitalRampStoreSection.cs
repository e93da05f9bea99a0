using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    /// <summary>
    /// Store containing Scanning ramp signal descriptions.
    /// </summary>
    [XmlRoot("RampStore")]
    public class PiDigitalRampStoreSection : RampStoreSectionBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the PIDigitalRampStore class.
        /// </summary>
        public PiDigitalRampStoreSection()
        {
            this.ramps = new PiDigitalRampSection[0];
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets and sets the Ramp signal descriptions collection.
        /// </summary>
        [XmlElement("Ramp", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PiDigitalRampSection[] Ramps
        {
            get { return ramps; }
            set { ramps = value; }
        }
        #endregion

        #region Data
        /// <summary>
        /// Maintains Ramp signal descriptions for scanning.
        /// </summary>
        private PiDigitalRampSection[] ramps;
        #endregion

    }
}
