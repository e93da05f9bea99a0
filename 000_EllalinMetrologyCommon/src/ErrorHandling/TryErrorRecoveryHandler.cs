namespace Ellalin.Metrology.ErrorHandling
{
    /// <summary>
    /// Tries to recover from an error with the chosen option; returns true when the error may
    /// then be cleared.
    /// </summary>
    public delegate bool TryErrorRecoveryHandler(Error error, RecoveryOption recoveryOption);
}
