/*
 * Pairs a ramp with the specification it was built for and a LastUsed time that callers update;
 * the ramp and specification are fixed at construction.
 */
using System;
using System.Xml.Serialization;

using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public class RampInfo
    {
        private IRamp ramp;
        private IRampSpecification specification;
        private DateTime lastUsed;

        public RampInfo()
        {
            // Tick zero is the earliest DateTime, so an entry that was never stamped compares as
            // older than any stamped entry.
            lastUsed = new DateTime(0);
        }

        public RampInfo(IRamp ramp, IRampSpecification specification)
            : this()
        {
            this.ramp = ramp;
            this.specification = specification;
        }

        public IRamp Ramp
        {
            get { return ramp; }
        }

        public IRampSpecification RampSpecification
        {
            get { return specification; }
        }

        public DateTime LastUsed
        {
            get { return lastUsed; }
            set { lastUsed = value; }
        }
    }
}
