namespace Ellalin.Metrology.ErrorHandling
{
    /// <summary>
    /// How serious an error is, from the least to the most serious. Info is another name of
    /// Informational.
    /// </summary>
    public enum Severity
    {
        Informational = 0,
        Info = Informational,
        Warning,
        Error,
        Serious,
        Major,
        Critical,
        NonRecoverable
    }
}
