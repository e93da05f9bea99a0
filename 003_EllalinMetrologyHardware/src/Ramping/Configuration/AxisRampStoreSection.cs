/*
 * Root RampStore element whose ramp sections are written as repeated Ramp elements. The array
 * starts empty rather than null.
 */
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	/// <summary>
	/// Summary description for AxisRampStoreSection.
	/// </summary>
	[XmlRoot("RampStore")]
	public class AxisRampStoreSection : RampStoreSectionBase
	{
        private AxisRampSection[] rampFiles;

        public AxisRampStoreSection()
        {
            rampFiles = new AxisRampSection[0];

            return;
        }

        /// <summary>
        /// No wrapper element is emitted around the Ramp entries.
        /// </summary>
        [XmlElement( "Ramp", Form=System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public AxisRampSection[] RampFiles
        {
            get { return rampFiles; }
            set { rampFiles = value; }
        }
	}
}
