/*
 * Pairs one Comment description with an optional array of Derived descriptions for XML
 * serialization. Comment starts as a default description, while Derived stays null until it is
 * assigned.
 */
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	/// <summary>
	/// Summary description for AxisRampSection.
	/// </summary>
	public class AxisRampSection : RampSectionBase
	{
        private AxisRampDescription comment;
        private AxisRampDescription[] derived;

        public AxisRampSection()
        {
            comment = new AxisRampDescription();

            return;
        }

        public AxisRampDescription Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Each array entry is written as its own Derived element with no wrapping element. A null
        /// array writes none.
        /// </summary>
        [XmlElement( "Derived", Form=System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public AxisRampDescription[] Derived
        {
            get { return derived; }
            set { derived = value; }
        }
	}
}
