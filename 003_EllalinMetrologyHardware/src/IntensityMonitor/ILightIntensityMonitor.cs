/*
 * Declares a light intensity monitor with settable gain, offset, reading count and active flag.
 * GetValues returns the readings as an integer array, and ParameterChanged reports changes to the
 * settings.
 */
using System;

namespace Ellalin.Metrology.Hardware.IntensityMonitor
{
    public interface ILightIntensityMonitor
    {
        int Gain { get; set; }
        int Offset { get; set; }
        int ReadingCount { get; set; }
        bool Active { get; set; }

        int[] GetValues();

        event EventHandler<LightIntensityMonitorParameterChangedEventArgs> ParameterChanged;        

    }
}
