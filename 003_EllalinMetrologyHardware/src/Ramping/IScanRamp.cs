/*
 * Extends a ramp with scan calibration, offset, time until offset and a settable scan length.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IScanRamp : IRamp
    {
        double ScanCalibration { get; }
        double ScanOffset { get; }
        double ScanLength { get; set; }
        double TimeUntilOffset { get; }
    }
}
