namespace Ellalin.Metrology.ErrorHandling
{
    /// <summary>
    /// Identifies an error. The CAN group (5000-5999) uses the numbers and, for the general
    /// CANopen emergency classes, also the names of Ellalin.Metrology.Can.ErrorTracking.CanErrorCode:
    /// CanErrorHandler.TranslateErrorCode maps an emergency code to 5000 + 10 * class + subclass and
    /// checks it with Enum.IsDefined, CanError maps a code back by name, and Joystick compares codes
    /// with CanErrorCode values cast to this type. Copley drive codes (CL_ER_*), stabilized laser
    /// and IPS motor codes have no CanErrorCode counterpart and take their own blocks.
    /// </summary>
    public enum ErrorCode
    {
        Success = 0,

        // General CANopen emergency classes (same names and numbers as CanErrorCode).
        CanError = 5010,
        CanCurrentError = 5020,
        CanCurrentDeviceInputSideError = 5021,
        CanInternalCurrentError = 5022,
        CanCurrentDeviceOutputSideError = 5023,
        CanVoltageError = 5030,
        CanMainsVoltageError = 5031,
        CanVoltageInsideTheDeviceError = 5032,
        CanOutputVoltageError = 5033,
        CanTemperatureError = 5040,
        CanAmbientTemperatureError = 5041,
        CanDeviceTemperatureError = 5042,
        CanDeviceHardwareError = 5050,
        CanDeviceSoftwareError = 5060,
        CanDeviceInternalSoftwareError = 5061,
        CanDeviceUserSoftwareError = 5062,
        CanDeviceDataSetError = 5063,
        CanAdditionalModulesError = 5070,
        CanMonitoriingError = 5080,
        CanCommunicationError = 5081,
        CanExternalError = 5090,
        CanAdditionalFunctionsError = 5150,

        // Telemetry (CPLD) module, as CanErrorCode.TelemetryModule*.
        CpldModuleSensorFault = 5251,
        CpldModuleSensorShort = 5252,
        CpldModuleSensorMaxLimit = 5253,

        // CAN bridge, as CanErrorCode.CanBridge*.
        CBridgeExternalCurrentSourceExceedsMaxError = 5271,
        CBridgeExternalCurrentSinkExceedsMaxError = 5272,
        CBridgeInternalCurrentExceedsLimitError = 5273,
        CBridgeInternalVoltageCurrentExceedsLimitError = 5274,
        CBridgeExternalVoltageCurrentExceedsLimitError = 5275,
        CBridgeExternalVoltageUndervoltageError = 5276,
        CBridgeExternalVoltageOvervoltageError = 5277,
        CBridgeExternalCanBusUndervoltageError = 5278,
        CBridgeVSyncLostEmergencyStopError = 5279,
        CBridgeEmergencyStopError = 5280,

        // CAN joystick, as CanErrorCode.CanJoystick*.
        JoystickCommunicationCommandError = 5300,
        JoystickUnderVoltageError = 5301,
        JoystickOverVoltageError = 5302,
        JoystickAxis1RangeError = 5303,
        JoystickAxis2RangeError = 5304,
        JoystickAxis3RangeError = 5305,
        JoystickEepromError = 5306,
        JoystickWatchdogTimerError = 5307,
        JoystickInitializeZAxisError = 5308,
        JoystickInitializeAxis1Error = 5309,
        JoystickInitializeAxis2Error = 5310,
        JoystickInitializeAxis3Error = 5311,
        JoystickInitializeAxis4Error = 5312,
        JoystickInitializeAxis5Error = 5313,
        JoystickInitializeAxis6Error = 5314,
        JoystickInitializeAxis7Error = 5315,
        JoystickInitializeAxis8Error = 5316,
        JoystickPositionAxis1Error = 5317,
        JoystickPositionAxis2Error = 5318,
        JoystickPositionAxis3Error = 5319,
        JoystickPositionAxis4Error = 5320,
        JoystickPositionAxis5Error = 5321,
        JoystickPositionAxis6Error = 5322,
        JoystickPositionAxis7Error = 5323,
        JoystickPositionAxis8Error = 5324,
        JoystickHomeAxis1Error = 5325,
        JoystickHomeAxis2Error = 5326,
        JoystickHomeAxis3Error = 5327,
        JoystickHomeAxis4Error = 5328,
        JoystickHomeAxis5Error = 5329,
        JoystickHomeAxis6Error = 5330,
        JoystickHomeAxis7Error = 5331,
        JoystickHomeAxis8Error = 5332,
        JoystickEStopError = 5333,
        JoystickEStopInitError = 5334,
        JoystickObjectiveCrash = 5335,
        JoystickDrivesDisabledError = 5336,

        // DS401 I/O module, as CanErrorCode.DS401*.
        DS401OutputCurrentHigh = 5340,
        DS401ShortCircuit = 5341,
        DS401LoadDump = 5342,
        DS401InputVoltageHigh = 5343,
        DS401InputVoltageLow = 5344,
        DS401InternalVoltageHigh = 5345,
        DS401InternalVoltageLow = 5346,
        DS401OutputVoltageHigh = 5347,
        DS401OutputVoltageLow = 5348,

        // Triple PZT, as CanErrorCode.TriplePzt*.
        TriplePztApVsyncLoss = 5350,
        TriplePztHighVoltageBelowLimit = 5351,
        TriplePztHighVoltageExceededLimit = 5352,
        TriplePztLargeApChannelA = 5353,
        TriplePztLargeApChannelB = 5354,
        TriplePztLargeApChannelC = 5355,

        // Dual turret (objective and zoom), as CanErrorCode.DualTurret*.
        DTZoomUndervoltage1 = 5360,
        ObjectiveMotorStalled = 5362,
        DTZoomMotorStall = 5363,
        ObjectiveMotorOverCurrentLimitTripped = 5364,
        DTZoomMotorTrip = 5365,

        // Dual motor, as CanErrorCode.DualMotor*.
        DmEmCanBus12VSupplyLow = 5370,
        DmEmCanBus12VSupplyHigh = 5371,
        DmEmMotorDriverPowerSupplyLow = 5372,
        DmEmMotorDriverPowerSupplyHigh = 5373,
        DmEmVSyncMissing = 5374,
        DmEmFollowError = 5375,
        DmEmHomeFailedMotorTwo = 5376,
        DmEmHomeFailedMotorOne = 5377,
        DmEmMotorOneOverTravelAsserted = 5378,
        DmEmMotorTwoOverTravelAsserted = 5379,

        // Hand-held remote, as CanErrorCode.HandheldRemoteUnderVoltage.
        LTAUndervoltage1 = 5390,

        // CAN coder, as CanErrorCode.CanCoder*.
        SensorAccessFailed = 5400,
        EncoderFailed = 5401,

        // Stabilized laser.
        StabilizedLaserVsyncLost = 5450,
        StabilizedLaserWatchdogExpired,
        StabilizedLaserCanBusBufferOverflow,
        StabilizedLaserInterlockActivated,
        StabilizedLaserLostLock,
        StabilizedLaserModeHop,

        // IPS motor emergency messages.
        Emcy12SupplyUnderVoltage = 5470,
        Emcy12SupplyOverVoltage,
        EmcyWatchDogTimerExpired,

        // Copley drive (DS402) status and fault bits.
        CL_ER_OVERTEMP = 5500,
        CL_ER_OVERVOLTAGE,
        CL_ER_UNDERVOLTAGE,
        CL_ER_MOTOR_TEMPERATURE_SENSOR_ERROR,
        CL_ER_ENCODER_FEEDBACK_FAULT,
        CL_ER_MOTOR_PHASING_ERROR,
        CL_ER_MOTOR_PHASING_FAULT,
        CL_ER_POSITIVE_LIMIT_SWITCH,
        CL_ER_NEGATIVE_LIMIT_SWITCH,
        CL_ER_TRAJECTORY_FOLLOWING_ERROR,
        CL_ER_DRIVE_DISABLED,
        CL_ER_DRIVE_DISABLED_BY_SOFTWARE,
        CL_ER_SERVO_DISABLED,
        CL_ER_PWM_OUTPUT_FAULT,
        CL_ER_BRAKE_ERROR,
        CL_ER_BRAKE_NO_CURRENT_FAULT,
        CL_ER_HOMING_ERROR,
        CL_ER_INDEXING_ERROR,
        CL_ER_INRUSH_CURRENT_FAULT,
        CL_ER_WATCHDOG_RESET,
        CL_ER_CAN_BUS_OFF_ERROR,
        CL_ER_CAN_EMERGENCY_STOP,
        CL_ER_PARAMETER_DOWNLOAD_FAULT,
        CL_ER_SOFTWARE_FAULT,
        CL_ER_MAIN_SOFTWARE_FAULT,
        CL_ER_SUB1_SOFTWARE_FAULT,
        CL_ER_SUB2_SOFTWARE_FAULT,
        CL_ER_ENCODER_FAULT,
        CL_ER_ENCODER_SIGNAL_ERROR,
        CL_ER_ENCODER_SIN_COS_SIGNAL_ERROR,
        CL_ER_QUADRATURE_ENCODER_SIGNAL_ERROR,
        CL_ER_SIN_COS_ENCODER_SIGNAL_ERROR,
        CL_ER_SINUSOIDAL_ENCODER_SIGNAL_ERROR,
        CL_ER_RESOLVER_SIGNAL_ERROR,
        CL_ER_MOVE_INHIBITED,
        CL_ER_STO_ACTIVE,
        CL_ER_AMPLIFIER_CALIBRATION_ERROR,
        CL_ER_MASSIVE_ERROR
    }
}
