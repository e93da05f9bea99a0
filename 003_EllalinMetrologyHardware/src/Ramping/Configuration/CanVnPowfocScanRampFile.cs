/*
 * A scan ramp file holding unsigned 16-bit ramp points plus ramp type and polarity, saved with
 * XmlSerializer. The points are kept as a ushort array marked XmlIgnore. They reach the XML only
 * through the Points element, written as one number per line and parsed back line by line. A new
 * file starts with no points, the Swli type and bipolar polarity.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    public class CanVnPowfocScanRampFile : CanVnPowfocRampBase
    {
        private ushort[] rampData;
        private ScanRampType scanRampType;
        private RampPolarity polarity;

        public CanVnPowfocScanRampFile()
        {
            rampData = new ushort[0];
            scanRampType = ScanRampType.Swli;
            polarity = RampPolarity.Bipolar;

            return;
        }

        /// <summary>
        /// Writes to the path in the FileName property.
        /// </summary>
        public override void Save()
        {
            Save( FileName );

            return;
        }

        public override void Save( string fileName )
        {
            // Overwrites any existing file, and the using block closes the writer even when
            // serialization throws.
            using( StreamWriter sw = new StreamWriter( fileName ) )
            {
                XmlSerializer serializer = new XmlSerializer( typeof( CanVnPowfocScanRampFile ) );

                serializer.Serialize( sw, this );
            }

            return;
        }

        public ScanRampType ScanRampType
        {
            get { return scanRampType; }
            set { scanRampType = value; }
        }

        public RampPolarity Polarity
        {
            get { return polarity; }
            set { polarity = value; }
        }

        [CLSCompliant( false )]
        [XmlIgnore]
        public ushort[] RampData
        {
            get { return rampData; }
            set { rampData = value; }
        }

        [XmlElementAttribute( "Points", Form=System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public string RampDataAsString
        {
            get
            {
                if( rampData != null )
                {
                    // Capacity is a size estimate only. For example, {100, 2500} produces
                    // "\r\n100\r\n2500\r\n  ": a leading line break, each value on its own line,
                    // then two trailing spaces.
                    StringBuilder stringBuilder = new StringBuilder( rampData.Length * 5 );

                    stringBuilder.Append( "\r\n" );

                    for( int point = 0; point < rampData.Length; ++ point )
                    {
                        stringBuilder.Append( rampData[ point ].ToString() );
                        stringBuilder.Append( "\r\n" );
                    }

                    stringBuilder.Append( "  " );

                    return stringBuilder.ToString();
                }
                else
                {
                    // A null array returns null, so the serializer writes no Points element.
                    return null;
                }
            }
            set
            {
                // Reading "\r\n100\r\n2500\r\n  " gives the lines "", "100", "2500" and "  ".
                // After trimming, the blank lines are skipped and the result is {100, 2500}. A
                // null value makes StringReader throw ArgumentNullException.
                ArrayList list = new ArrayList();

                StringReader stringReader = new StringReader( value );

                while( true )
                {
                    string pointString = stringReader.ReadLine();

                    if( pointString == null )
                    {
                        break;
                    }

                    pointString = pointString.Trim();

                    if( pointString.Length > 0 )
                    {
                        // Convert.ToUInt16 throws FormatException for non-numeric text and
                        // OverflowException for values outside 0 to 65535, such as 70000.
                        list.Add( Convert.ToUInt16( pointString ) );
                    }
                }

                stringReader.Close();

                rampData = new ushort[list.Count];

                // The list holds boxed ushort values, so ArrayList.CopyTo can fill the typed array
                // directly.
                list.CopyTo( 0, rampData, 0, list.Count );
            }
        }
    }
}
