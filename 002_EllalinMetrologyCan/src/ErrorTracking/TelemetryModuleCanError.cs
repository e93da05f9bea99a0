/*
 * Carries a CanError from an emergency message plus a channel number, which is -1 when the error
 * is built without one.
 */
using System;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    public class TelemetryModuleCanError : CanError
    {
        int channel;

        [CLSCompliant(false)]
        public TelemetryModuleCanError(Error error, CanEmergencyMsg message)
            : base(error, message)
        {
            channel = -1;
        }

        [CLSCompliant(false)]
        public TelemetryModuleCanError(Error error, CanEmergencyMsg message, int channel)
            : base(error, message)
        {
            // The channel value is stored as given, with no range check.
            this.channel = channel;
        }

        public int Channel
        {
            get
            {
                return channel;
            }
        }
    }
}
