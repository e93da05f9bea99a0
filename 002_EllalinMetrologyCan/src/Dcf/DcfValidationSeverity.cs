/*
 * Validation severity; Error is 0 and therefore the default.
 */
namespace Ellalin.Metrology.Can.Dcf
{
    public enum DcfValidationSeverity
    {
        Error,
        Warning,
    }
}
