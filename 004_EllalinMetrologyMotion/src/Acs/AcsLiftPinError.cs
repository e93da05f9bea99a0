/*
 * Lists lift pin error codes as integers: -4 to -1, zero for None, then positive values.
 */
namespace Ellalin.Metrology.Motion.Acs
{
    /// <summary>
    /// Represents error codes of lift pin functionality.
    /// </summary>
    public enum AcsLiftPinError : int
    {
        InvalidProgram = -4,
        CannotRunBuffer = -3,
        ProgramBufferAborted = -2,
        Unknown = -1,
        None = 0,
        AbortedAndAxisDisabled = 1,
        NotHomed = 2,
        /// <summary>
        /// Gets 3 implicitly; each later member adds one, so Lowered is 8.
        /// </summary>
        AxisNotEnabled,
        NotRaised,
        NotLowered,
        BothRaisedAndLowered,
        Raised,
        Lowered
    }
}
