/*
 * Declares a ramp collection that lists ramps by type or by query, and looks them up by
 * specification or id. It generates ramps from a specification, with or without a template,
 * supports add and remove, and converts to a configuration section.
 */
using System;
using Ellalin.Metrology.Hardware.Ramping.Configuration;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IRampStore
    {
        RampStoreSectionBase ToRampStoreSection();
        RampCollection GetRamps();
        RampCollection GetRamps(RampType type);
        RampCollection GetRamps(IRampStoreQuery query);
        IRamp GetRamp(IRampSpecification rampSpecification);
        IRamp GetRamp(Guid rampId);
        IRamp GenerateRamp(IRampSpecification specification, IRamp template);
        IRamp GenerateRamp(IRampSpecification specification);
        void Add(IRamp ramp);
        void Remove(IRamp ramp);
    }
}
