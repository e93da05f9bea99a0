namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// Can axis Exception Type.
    /// </summary>
    public enum CanAxisExceptionType
    {
        Unknown,
        NotInitialized,
        InvalidState
    }
}
