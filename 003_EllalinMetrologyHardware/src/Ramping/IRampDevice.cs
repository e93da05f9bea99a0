/*
 * Declares a hardware device that runs ramps. It holds a selected ramp and a settable
 * specification, and IsRampPrepared reports whether PrepareRamp has readied one. WaitUntilReady
 * takes a timeout and returns a bool. Start, PostProcess, Abort, Calibrate, ClearRampCache and
 * SetRampOffset act on the device, which also carries a ramp store and configuration and converts
 * itself to a configuration section.
 */
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IRampDevice : IHardwareDevice
    {
        IRamp SelectedRamp { get; }
        IRampSpecification RampSpecification { get; set; }
        bool IsRampPrepared { get; }
        IRampStore RampStore { get; }
        bool SupportsHardwareTrigger { get; }
        string Name { get; }
        RampDeviceConfiguration Configuration { get; }
        RampDeviceType RampDeviceType { get; }
        float DefaultRampOffset { get; }
        string ConfigurationFileName { get; set; }

        void PrepareRamp();
        bool WaitUntilReady(int timeout);        
        void Start();
        void PostProcess();
        void Abort();
        void Calibrate();
        void ClearRampCache();
        void SetRampOffset(double offset);

        RampDeviceSectionBase ToRampDeviceSection();
    }
}
