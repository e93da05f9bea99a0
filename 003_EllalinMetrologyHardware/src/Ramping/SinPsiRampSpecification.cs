/*
 * Ramp specification that matches PmiRampSpecification except that it reports the SinPsi ramp
 * type.
 */
using Ellalin.Metrology.Common.SerializationObjects;
using Ellalin.Metrology.Hardware.ImageMagnification;
using Ellalin.Metrology.Instrument.Interfaces.Algorithms.FrequencyDomainAnalysis;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public class SinPsiRampSpecification : PmiRampSpecification
    {
        #region IRampSpecification Members

        public override RampType RampType
        {
            get { return Hardware.Ramping.RampType.SinPsi; }
        }

        #endregion
    }
}
