namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum RampLengthSelectionType
    {
        /// <summary>
        ///         Discrete ramp length
        /// </summary>
        Discrete,

        /// <summary>
        ///         Continuous ramp length
        /// </summary>
        Continuous
    }
}
