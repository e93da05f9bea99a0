namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// This enumerated value indicates what a diagnostic software limit setting should do.
    /// </summary>
    public enum SoftwareLimitType
    {
        /// <summary>
        /// Do not set the limit.
        /// </summary>
        None = 0,

        /// <summary>
        /// Setting the positive software limit.
        /// </summary>
        Positive,

        /// <summary>
        /// Setting the negative software limit.
        /// </summary>
        Negative
    }

    public enum ExistingErrorStartupOption
    {
        None = 0,

        PromptUser,
        
        Clear,
        
        SoftwareControl
    }

    public enum TransformType
    {
        Linear
    }
}
