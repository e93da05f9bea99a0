/*
 * XML-serializable model of a ramp store. A RampStore root holds Ramp elements, and each Ramp has
 * a Comment giving the bucket count and camera rate. Numbers cross XML through string attribute
 * properties with fixed formats, while their typed twins are XmlIgnore. CanTriplePztPmiRampFile
 * carries the ramp parameters and saves itself by serializing the whole object into the named
 * file.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml.Schema;
using System.Xml.Serialization;

using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    [XmlRoot("RampStore")]
    public class CanTriplePztRampStoreSection : RampStoreSectionBase
    {
        CanTriplePztRampSection[] rampFiles;

        public CanTriplePztRampStoreSection()
        {
            // Starts as an empty array, so a new store holds zero ramps instead of null; the
            // setter still accepts null.
            rampFiles = new CanTriplePztRampSection[0];
        }

        [XmlElement("Ramp", Form = XmlSchemaForm.Unqualified)]
        public CanTriplePztRampSection[] RampFiles
        {
            get
            {
                return rampFiles;
            }
            set
            {
                rampFiles = value;
            }
        }

    }

    public class CanTriplePztRampSection : RampSectionBase
    {
        private CanTriplePztRampDescription comment;

        public CanTriplePztRampSection()
        {
            // A fresh section always has a Comment object, with Buckets and CameraRate at 0 until
            // set.
            comment = new CanTriplePztRampDescription();
        }

        /// <summary>
        /// Section embedded in the ramp configuration file containing information that is used by the user for
        /// recording specific characteristics of the wavetable.
        /// </summary>
        public CanTriplePztRampDescription Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }
    }

    public class CanTriplePztRampDescription
    {
        // Number of buckets in the wavetable generated using this ramp information.
        private int nBuckets;

        // Camera rate in Hz.
        private double cameraRate;

        /// <summary>
        /// Number of buckets in the wavetable.
        /// </summary>
        [XmlAttribute("NB")]
        public string BucketsAsString
        {
            // "{0,2}" right-aligns to two characters: 5 gives " 5" and 12 gives "12". int.Parse
            // accepts the leading space, so the value reads back; non-numeric text throws during
            // deserialization.
            get { return string.Format("{0,2}", nBuckets); }
            set { nBuckets = int.Parse(value); }
        }

        [XmlIgnore]
        public int Buckets
        {
            get
            {
                return nBuckets;
            }
            set
            {
                nBuckets = value;
            }
        }

        /// <summary>
        /// Camera rate in Hz.
        /// </summary>
        [XmlAttribute("CR")]
        public string CameraRateAsString
        {
            // Two decimals, padded to six characters: 30 gives " 30.00" and 120.5 gives "120.50".
            // Only two decimals survive a round trip; double.Parse with invariant culture accepts
            // the padding.
            get { return string.Format(CultureInfo.InvariantCulture, "{0,6:f2}", cameraRate); }
            set { cameraRate = double.Parse(value, CultureInfo.InvariantCulture); }
        }

        [XmlIgnore]
        public double CameraRate
        {
            get
            {
                return cameraRate;
            }
            set
            {
                cameraRate = value;
            }
        }
    }

    public class CanTriplePztPmiRampFile : CanTriplePztRampFile
    {
        int rampUp;

        int rampLinear;

        int rampEnd;

        // Ramp linearity in %.
        float rampLinearity;

        // Ramp trim in %.
        float rampTrim;

        public CanTriplePztPmiRampFile()
        {
            // A new file starts with version 1.0, an empty file name and the Pmi ramp type, and
            // callers then fill in the ramp values.
            Version = "1.0"; // Track any changes made to ramp file format.
            FileName = string.Empty;
            PmiRampType = PmiRampType.Pmi;
        }

        protected override void SaveImplementation(string fileName)
        {
            // new StreamWriter(fileName) creates or overwrites the file, and the using block
            // flushes and closes it even if serialization throws. The serializer is built for this
            // concrete type, so its public read/write properties, including inherited ones, are
            // written.
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName))
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(CanTriplePztPmiRampFile));
                serializer.Serialize(writer, this);
            }
        }

        /// <summary>
        /// All five ramp setters store values without range checks.
        /// </summary>
        public int RampUp
        {
            get { return rampUp; }
            set { rampUp = value; }
        }

        public int RampLinear
        {
            get { return rampLinear; }
            set { rampLinear = value; }
        }

        public int RampEnd
        {
            get { return rampEnd; }
            set { rampEnd = value; }
        }

        /// <summary>
        /// Ramp linearity in %.
        /// </summary>
        public float RampLinearity
        {
            get { return rampLinearity; }
            set { rampLinearity = value; }
        }

        /// <summary>
        /// Ramp trim in %.
        /// </summary>
        public float RampTrim
        {
            get { return rampTrim; }
            set { rampTrim = value; }
        }
    }
}
