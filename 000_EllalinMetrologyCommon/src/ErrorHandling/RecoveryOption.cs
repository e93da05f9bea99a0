namespace Ellalin.Metrology.ErrorHandling
{
    using System;

    /// <summary>
    /// The ways an error can be recovered from. An error is created with the set of options it
    /// offers (combined with |) and cleared with the one that was taken.
    /// </summary>
    [Flags]
    public enum RecoveryOption
    {
        None = 0,
        Ok = 0x0001,
        Retry = 0x0002,
        Continue = 0x0004,
        DismissErrorContinue = 0x0008,
        Fix = 0x0010,
        MarkFixed = 0x0020,
        Hw = 0x0040,
        SafeActionsOnly = 0x0080,
        SwitchOffErrorStageWhenAllErrorsAreCleared = 0x0100
    }
}
