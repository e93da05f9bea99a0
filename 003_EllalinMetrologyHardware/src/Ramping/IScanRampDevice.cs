/*
 * A ramp device with a settable scan calibration value.
 */
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IScanRampDevice : IRampDevice, IHardwareDevice
    {
        double ScanCal { get; set; }
    }
}
