/*
 * Describes a ramp by its type, id, bucket count, trigger and grab delays, direction, and hidden
 * and template flags. GetRampSpecification returns its specification.
 */
using System;
namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IRamp
    {
        IRampSpecification GetRampSpecification();

        RampType RampType { get; }
        Guid RampId { get; }
        int NumberOfBuckets { get; }
        int TriggerDelay { get; }
        int GrabDelay { get; }
        RampDirection RampDirection { get; }
        bool IsHidden { get; }
        bool IsTemplate { get; }
    }
}
