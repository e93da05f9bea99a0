/*
 * Declares light level control. LightLevel can be set directly, or set asynchronously in percent
 * with BeginSetLightLevel and completed with EndSetLightLevel. The controller also exposes a level
 * matcher, a stability flag, its hardware device and a step resolution. It raises events before
 * and after a level change.
 */
using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.LightSource
{
    public interface ILightLevelController
    {
        double LightLevel { get; set; }
        LightLevelMatchingController LightLevelMatcher { get; }
        bool IsStable { get; }        

        IHardwareDevice HardwareDevice { get; }
        double StepResolution { get; }

        IAsyncResult BeginSetLightLevel(double percent, AsyncCallback callback, object asyncState);

        void EndSetLightLevel(IAsyncResult asyncResult);

        event EventHandler LightLevelChanging;
        event EventHandler<DoubleValueChangedEventArgs> LightLevelChanged;
    }
}
