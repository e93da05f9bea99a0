/*
 * Motion contract (Ellalin.Metrology.Motion.Interfaces): the enumerations its implementers and
 * callers name.
 */
namespace Ellalin.Metrology.Motion.Interfaces
{
    /// <summary>
    /// A fault reported by an axis or controller.
    /// </summary>
    public enum Fault
    {
        None,
        AcsplError,
        ActionFailedByMonitor,
        AmpHardwareFailureInvalidCDSignal,
        AmpHardwareFailureInvalidDESignal,
        AmplifierFault,
        AmplifierTemperature,
        AntigravityTorque,
        AxisFaulted,
        BadFeedback,
        BangBangCommandFailure,
        BasisFailure,
        BasisFailureNew,
        CCWEnd,
        CCWSoft,
        CWEnd,
        CWSoft,
        ClosedLoopFailure,
        ComFault,
        CommandPeriodError,
        CommunicationError,
        CommunicationFailure,
        ConfigurationError,
        DAC,
        DriveFailure,
        EmergencyStop,
        EncoderTrackingError,
        ErrorState,
        ExternalEncoderError,
        FeedbackError,
        FollowingErrorLimit,
        HallFeedbackError,
        HardwareEStop,
        HardwareFailure,
        HardwareFailurePc,
        HardwareFailurePlc,
        HeaderFailure,
        Instability,
        MemoryError,
        MotorOverheating,
        NegativeEncoderError,
        NegativeHardLimit,
        NegativeHardTravelLimit,
        NegativeLimitSignal,
        NegativeSoftLimit,
        NegativeSoftwareTravelLimit,
        PeakCurrentError,
        PositionError,
        PositionTrackingLimit,
        PositiveEncoderError,
        PositiveHardLimit,
        PositiveHardTravelLimit,
        PositiveLimitSignal,
        PositiveSoftLimit,
        PositiveSoftwareTravelLimit,
        PowerError,
        ResolverFeedbackError,
        ResponseTimeExceeded,
        SecondaryEncoderError,
        ServoFailure,
        SinusoidalCommutationFailure,
        SoftwareError,
        SoftwareLimitNegativeHit,
        SoftwareLimitPositiveHit,
        SoftwareTravelLimitError,
        StartPositionGreaterThanMaxPosition,
        StartPositionLessThanMinPosition,
        StopInZ,
        UnexpectedMotion,
        User,
        UserEStop
    }

    /// <summary>
    /// The stage coordinate an axis of a multi-axis motion stands for.
    /// </summary>
    public enum AxisType
    {
        Invalid = -1,
        None = 0,
        X,
        Y,
        Z,
        RX,
        RY,
        RZ,
        Default
    }

    /// <summary>
    /// How a position passed to Move is read, and how a new move treats one in progress.
    /// </summary>
    public enum AxisMoveMode
    {
        Absolute,
        Relative,
        OpenLoop,
        RelativePosition = Relative,
        Incremental = Relative,
        TargetPosition = Absolute,

        // A profile-position drive reads relative moves from the controlword bit that
        // ProfilePositionState calls interrupt/complete, so these name the same modes.
        InterruptCurrentMove = Relative,
        CompleteCurrentMove = Absolute
    }

    /// <summary>
    /// How an axis finds its home.
    /// </summary>
    public enum HomingMethod
    {
        None,
        MarkZero
    }

    /// <summary>
    /// Kinds a pendent button can be asked to act as.
    /// </summary>
    public enum PendentButtonTypes
    {
        None
    }

    /// <summary>
    /// Why a device asks for confirmation before it initializes.
    /// </summary>
    public enum InitializeErrorCategory
    {
        Unknown,
        NotEnabled,
        KeyNotFound,
        Error
    }

    /// <summary>
    /// The answer to an initialize confirmation.
    /// </summary>
    public enum InitializeErrorResponse
    {
        Ignore,
        AllowInitialize,
        FailInitialize
    }
}
