/*
 * Which condition fires an analog input interrupt; ordinal values 0 to 4, not flags.
 */
#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.DS401
{
    public enum AnalogInputTriggerSelection
    {
        UpperLimitExceeded = 0,
        InputBelowLowerLimit = 1,
        ChangeExceededDelta = 2,
        ReductionExceededNegativeDelta = 3,
        IncreaseExceededPositiveDelta = 4
    }
}
