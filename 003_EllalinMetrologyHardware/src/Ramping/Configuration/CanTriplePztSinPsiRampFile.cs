/*
 * A ramp file type that adds a delay-cycle count and saves itself as XML. A new instance starts at
 * Version 1.0 with an empty FileName.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    public class CanTriplePztSinPsiRampFile : CanTriplePztRampFile
    {
        private int delayCycles;

        public CanTriplePztSinPsiRampFile()
        {
            Version = "1.0";
            FileName = string.Empty;

            return;
        }

        protected override void SaveImplementation( string fileName )
        {
            // StreamWriter replaces any existing file, and the using block closes it even if
            // serialization throws.
            using( StreamWriter sw = new StreamWriter( fileName ) )
            {
                XmlSerializer serializer = new XmlSerializer( typeof( CanTriplePztSinPsiRampFile ) );

                serializer.Serialize( sw, this );
            }

            return;
        }

        public int DelayCycles
        {
            get { return delayCycles; }
            set { delayCycles = value; }
        }
    }
}
