/*
 * Declares the numeric CAN fault codes and the two interfaces through which an error entry exposes
 * one. Codes below CanErrorBase + 200 are written as 5000 + n and follow a tens scheme: a category
 * at each multiple of ten, with its refinements just above it. From CanErrorBase + 200 on, each
 * device family gets its own block of offsets from CanErrorBase, with unused gaps between blocks.
 * ICanError pairs a code with the DS301 error register and the last emergency message. The
 * internal IErrorHandlingEntry adds an Error object on top of those three members. No two members
 * share a value, so each number maps back to exactly one member name.
 */
using System.Linq;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Can.Lss;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    /// <summary>
    /// An enumeration of the known CanError codes.
    /// </summary>
    public enum CanErrorCode
    {
        /// <summary>
        /// Zero, so a default or unset CanErrorCode reads as None; every other member is 5000 or
        /// higher, which keeps None apart from all real codes.
        /// </summary>
        None = 0,

        /// <summary>
        /// Anchor for the device blocks further down, which are written as CanErrorBase + n. The
        /// general codes above are written as 5000 + n, so changing this value moves only the
        /// device blocks. For example, CanBridgeEmergencyStop is CanErrorBase + 280, which is 5280.
        /// </summary>
        CanErrorBase = 5000,

        /// <summary>
        /// 5010, the general category; categories then step by ten: 5020 current, 5030 voltage,
        /// 5040 temperature.
        /// </summary>
        CanError = 5000 + 10,

        /// <summary>
        /// Category 5020, with its refinements 5021 to 5023 directly after it. The same pattern
        /// repeats for voltage at 5030 to 5033 and temperature at 5040 to 5042, so within the 5000
        /// + n range a code's category is its value rounded down to the ten.
        /// </summary>
        CanCurrentError = 5000 + 20,

        CanCurrentDeviceInputSideError = 5000 + 21,

        CanInternalCurrentError = 5000 + 22,

        CanCurrentDeviceOutputSideError = 5000 + 23,

        CanVoltageError = 5000 + 30,

        CanMainsVoltageError = 5000 + 31,

        CanVoltageInsideTheDeviceError = 5000 + 32,

        CanOutputVoltageError = 5000 + 33,

        CanTemperatureError = 5000 + 40,

        CanAmbientTemperatureError = 5000 + 41,

        CanDeviceTemperatureError = 5000 + 42,

        /// <summary>
        /// 5050 has no refinements; the next category starts at 5060.
        /// </summary>
        CanDeviceHardwareError = 5000 + 50,

        /// <summary>
        /// 5060, with refinements 5061 to 5063, the last being the data-set error.
        /// </summary>
        CanDeviceSoftwareError = 5000 + 60,

        CanDeviceInternalSoftwareError = 5000 + 61,

        CanDeviceUserSoftwareError = 5000 + 62,

        CanDeviceDataSetError = 5000 + 63,

        /// <summary>
        /// 5070; the following categories 5080 and 5090 keep the same ten-step spacing.
        /// </summary>
        CanAdditionalModulesError = 5000 + 70,

        CanMonitoriingError = 5000 + 80,
        /// <summary>
        /// Written as the literal 5081, which equals 5000 + 81, so it refines the 5080 category
        /// just above. Like the 5000 + n members, it does not follow changes to CanErrorBase.
        /// </summary>
        CanCommunicationError = 5081,

        CanExternalError = 5000 + 90,

        /// <summary>
        /// 5150 breaks the ten-step run and is the highest general code; the device blocks begin at
        /// CanErrorBase + 200, leaving 5151 to 5199 unused.
        /// </summary>
        CanAdditionalFunctionsError = 5000 + 150,

        // add all Copley errors to the Can enum group
        CopleyError = CanErrorBase + 200,
        /// <summary>
        /// This run spans 5200 to 5238 with no gaps: the header member above takes offset 200 and
        /// each entry adds one, so the last one here is 5000 + 238 = 5238.
        /// </summary>
        CopleyOutputShortCircuit = CanErrorBase + 201,
        CopleyAmplifierOverTemperature = CanErrorBase + 202,
        CopleyOverVoltage = CanErrorBase + 203,
        CopleyUnderVoltage = CanErrorBase + 204,
        CopleyMotorTemperatureInputActive = CanErrorBase + 205,
        CopleyEncoderPowerError = CanErrorBase + 206,
        CopleyMotorPhasingError = CanErrorBase + 207,
        CopleyOutputCurrentLimited = CanErrorBase + 208,
        CopleyOutputVoltageLimited = CanErrorBase + 209,
        CopleyPositiveLimitSwitch = CanErrorBase + 210,
        CopleyNegativeLimitSwitch = CanErrorBase + 211,
        CopleyTrackingError = CanErrorBase + 212,
        CopleyPositionInputWrapped = CanErrorBase + 213,
        CopleyAmplifierInternalHardwareError = CanErrorBase + 214,
        CopleyNodeGuardingError = CanErrorBase + 215,
        CopleyEnableInputNotActive = CanErrorBase + 216,
        CopleyAmplifierDisabledBySoftware = CanErrorBase + 217,
        CopleyTryingToStopMotor = CanErrorBase + 218,
        CopleyMotorBreakActivated = CanErrorBase + 219,
        CopleyPwmOutputsDisabled = CanErrorBase + 220,
        CopleyPositiveSoftwareLimit = CanErrorBase + 221,
        CopleyNegativeSoftwareLimit = CanErrorBase + 222,
        CopleyTrackingWarning = CanErrorBase + 223,
        CopleyAmplifierInResetCondition = CanErrorBase + 224,
        CopleyAmplifierFault = CanErrorBase + 225,
        CopleyVelocityLimit = CanErrorBase + 226,
        CopleyAccelerationLimit = CanErrorBase + 227,
        CopleyPositionError = CanErrorBase + 228,
        CopleyHomeSwitchActive = CanErrorBase + 229,
        CopleyInMotion = CanErrorBase + 230,
        CopleyVelocityWindow = CanErrorBase + 231,
        CopleyUninitializedPhase = CanErrorBase + 232,
        CopleyDataFlashCrcFailure = CanErrorBase + 233,
        CopleyAmplifierInternalError = CanErrorBase + 234,
        CopleyFeedbackFault = CanErrorBase + 235,
        CopleyI2TOutputCurrentLimited = CanErrorBase + 236,
        CopleyEncoderLoss = CanErrorBase + 237,
        CopleyDriveDisabled = CanErrorBase + 238,

        // add all telemetry module errors to the Can enum group
        TelemetryModuleError = CanErrorBase + 250,
        /// <summary>
        /// Three codes, 5251 to 5253, after the 5250 header; offsets 254 to 269 stay free before
        /// the next block.
        /// </summary>
        TelemetryModuleSensorFault = CanErrorBase + 251,
        TelemetryModuleShortedSensor = CanErrorBase + 252,
        TelemetryModuleSensorLimit = CanErrorBase + 253,

        // add all CSUSB errors to the Can enum group
        CanBridgeError = CanErrorBase + 270,
        /// <summary>
        /// Ten codes from 5271 to 5280 follow the 5270 header, with the emergency stop last at
        /// offset 280.
        /// </summary>
        CanBrideTwelveVoltPositiveTripFault = CanErrorBase + 271,
        CanBridgeTwelveVoltNegativeTripFault = CanErrorBase + 272,
        CanBridgeCurrentFault = CanErrorBase + 273,
        CanBridgeInternalCanBusCurrentFault = CanErrorBase + 274,
        CanBridgeExternalCanBusCurrentFault = CanErrorBase + 275,
        CanBridgeTwelveVoltSupplyUnderVoltage = CanErrorBase + 276,
        CanBridgeTwelveVoltSupplyOverVoltage = CanErrorBase + 277,
        CanBridgeExternalTwelveVoltPowerFault = CanErrorBase + 278,
        CanBridgeSyncLoss = CanErrorBase + 279,
        CanBridgeEmergencyStop = CanErrorBase + 280,

        // add all Can joystick errors
        CanJoystickError = CanErrorBase + 300,
        /// <summary>
        /// Per-axis codes come in three runs of eight: initialize failures at 308 + n, position
        /// faults at 316 + n and home faults at 324 + n for axis n. For example, axis six home is
        /// CanErrorBase + 330 = 5330.
        /// </summary>
        CanJoystickTwelveVoltSupplyUnderVoltage = CanErrorBase + 301,
        CanJoystickTwelveVoltSupplyOverVoltage = CanErrorBase + 302,
        CanJoystickJoystickOneRange = CanErrorBase + 303,
        CanJoystickJoystickTwoRange = CanErrorBase + 304,
        CanJoystickJoystickThreeRange = CanErrorBase + 305,
        CanJoystickEeprom = CanErrorBase + 306,
        CanJoystickWatchdog = CanErrorBase + 307,
        CanJoystickZVirtualHome = CanErrorBase + 308,
        CanJoystickAxisOneInitializeFail = CanErrorBase + 309,
        CanJoystickAxisTwoInitializeFail = CanErrorBase + 310,
        CanJoystickAxisThreeInitializeFail = CanErrorBase + 311,
        CanJoystickAxisFourInitializeFail = CanErrorBase + 312,
        CanJoystickAxisFiveInitializeFail = CanErrorBase + 313,
        CanJoystickAxisSixInitializeFail = CanErrorBase + 314,
        CanJoystickAxisSevenInitializeFail = CanErrorBase + 315,
        CanJoystickAxisEightInitializeFail = CanErrorBase + 316,
        CanJoystickAxisOnePositionFault = CanErrorBase + 317,
        CanJoystickAxisTwoPositionFault = CanErrorBase + 318,
        CanJoystickAxisThreePositionFault = CanErrorBase + 319,
        CanJoystickAxisFourPositionFault = CanErrorBase + 320,
        CanJoystickAxisFivePositionFault = CanErrorBase + 321,
        CanJoystickAxisSixPositionFault = CanErrorBase + 322,
        CanJoystickAxisSevenPositionFault = CanErrorBase + 323,
        CanJoystickAxisEightPositionFault = CanErrorBase + 324,
        CanJoystickAxisOneHomeFault = CanErrorBase + 325,
        CanJoystickAxisTwoHomeFault = CanErrorBase + 326,
        CanJoystickAxisThreeHomeFault = CanErrorBase + 327,
        CanJoystickAxisFourHomeFault = CanErrorBase + 328,
        CanJoystickAxisFiveHomeFault = CanErrorBase + 329,
        CanJoystickAxisSizHomeFault = CanErrorBase + 330,
        CanJoystickAxisSevenHomeFault = CanErrorBase + 331,
        CanJoystickAxisEightHomeFault = CanErrorBase + 332,
        CanJoystickEmergencyStop = CanErrorBase + 333,
        CanJoystickLatchedEmergencyStop = CanErrorBase + 334,
        CanJoystickObjectiveCrash = CanErrorBase + 335,
        CanJoystickDrivesDisabled = CanErrorBase + 336,

        // add DS401 errors
        DS401OutputCurrentTooHigh = CanErrorBase + 340,
        /// <summary>
        /// Nine codes from 5340 to 5348: three output-state codes, then too-high and too-low pairs
        /// for input, internal and output voltage.
        /// </summary>
        DS401OutputShortCircuit = CanErrorBase + 341,
        DS401OutputLoadDump = CanErrorBase + 342,
        DS401InputVoltageTooHigh = CanErrorBase + 343,
        DS401InputVoltageTooLow = CanErrorBase + 344,
        DS401InternalVoltageTooHigh = CanErrorBase + 345,
        DS401InternalVoltageTooLow = CanErrorBase + 346,
        DS401OutputVoltageTooHigh = CanErrorBase + 347,
        DS401OutputVoltageTooLow = CanErrorBase + 348,

        // add all triple PZT errors
        TriplePztSyncLoss = CanErrorBase + 350,
        /// <summary>
        /// 5350 to 5355; the three channel faults A, B and C take consecutive offsets 353 to 355.
        /// </summary>
        TriplePztHighVoltageSupplyUnderVoltage = CanErrorBase + 351,
        TriplePztHighVoltageSupplyOverVoltage = CanErrorBase + 352,
        TriplePztLargeApertureChannelAFault = CanErrorBase + 353,
        TriplePztLargeApertureChannelBFault = CanErrorBase + 354,
        TriplePztLargeApertureChannelCFault = CanErrorBase + 355,

        // add all Can dual turret errors
        DualTurret12VUnderVoltage = CanErrorBase + 360,
        /// <summary>
        /// 5360 to 5365: the two voltage codes, then objective and zoom codes alternating in a
        /// stall pair and an overcurrent pair.
        /// </summary>
        DualTurret12VOverVoltage = CanErrorBase + 361,
        DualTurretObjectiveMotorStall = CanErrorBase + 362,
        DualTurretZoomMotorStall = CanErrorBase + 363,
        DualTurretObjectiveMotorOverCurrent = CanErrorBase + 364,
        DualTurretZoomMotorOverCurrent = CanErrorBase + 365,

        // add all sync dual motor errors
        DualMotor12VSupplyUnderVoltage = CanErrorBase + 370,
        /// <summary>
        /// 5370 to 5379. Home errors are numbered motor 2 then motor 1 (376, 377), while limit
        /// errors go motor 1 then motor 2 (378, 379), so a motor number cannot be computed from an
        /// offset.
        /// </summary>
        DualMotor12VSupplyOverVoltage = CanErrorBase + 371,
        DualMotorDriverPowerSupplyUnderVoltage = CanErrorBase + 372,
        DualMotorDriverPowerSupplyOverVoltage = CanErrorBase + 373,
        DualMotorSyncLoss = CanErrorBase + 374,
        DualMotor1FollowingError = CanErrorBase + 375,
        DualMotor2HomeError = CanErrorBase + 376,
        DualMotor1HomeError = CanErrorBase + 377,
        DualMotor1LimitError = CanErrorBase + 378,
        DualMotor2LimitError = CanErrorBase + 379,

        // add the known Handheld Remote Errors
        HandheldRemoteUnderVoltage = CanErrorBase + 390,

        // add the known Can Coder Errors
        CanCoderSyncLoss = CanErrorBase + 400,
        /// <summary>
        /// Pairs with the sync-loss code above as 5400 and 5401; offsets 402 to 499 stay free
        /// before the next block.
        /// </summary>
        CanCoderDmiError = CanErrorBase + 401,

        // Drive and motion-controller error codes that the motion axes (004) map to faults.
        AnitGravityDAC = CanErrorBase + 500,
        /// <summary>
        /// Fifty-seven codes from 5500 to 5556 with no gaps, ordered by ordinal comparison of their
        /// names. A new name placed at its alphabetical position would need either a value past 556
        /// or a renumbering of every later member.
        /// </summary>
        AntigravityTorque = CanErrorBase + 501,
        AxisFractallyOutOfRange = CanErrorBase + 502,
        BadBrkSgn = CanErrorBase + 503,
        BasisFailure = CanErrorBase + 504,
        BifFailHwPc = CanErrorBase + 505,
        BifFailHwPlc = CanErrorBase + 506,
        BifFailNew = CanErrorBase + 507,
        BifFailOld = CanErrorBase + 508,
        BifInProgIds = CanErrorBase + 509,
        BifInProgOds = CanErrorBase + 510,
        BifInProgPg = CanErrorBase + 511,
        BifInitErr = CanErrorBase + 512,
        BifInitPG = CanErrorBase + 513,
        BifInitSTO = CanErrorBase + 514,
        BifInitZI = CanErrorBase + 515,
        CbOpDisabledCon = CanErrorBase + 516,
        CbOpDisabledDs = CanErrorBase + 517,
        CbOpDisabledErr = CanErrorBase + 518,
        CbOpDisabledPg = CanErrorBase + 519,
        CmdOutsideMaxPos = CanErrorBase + 520,
        CmdOutsideMinPos = CanErrorBase + 521,
        CmndrMoveErr = CanErrorBase + 522,
        CodeInverterNotInit = CanErrorBase + 523,
        EStopUser1 = CanErrorBase + 524,
        ExceededThePositionErrorLimit = CanErrorBase + 525,
        ExceededTheTimedPositionErrorPerSecondLimit = CanErrorBase + 526,
        FeedbackTimedOut = CanErrorBase + 527,
        HardEStopSignaled = CanErrorBase + 528,
        HardWareInterface = CanErrorBase + 529,
        HardwareInterfaceFail = CanErrorBase + 530,
        I2TDelta1 = CanErrorBase + 531,
        I2TDelta2 = CanErrorBase + 532,
        InvalidAmpSlot = CanErrorBase + 533,
        InvalidBangProfile = CanErrorBase + 534,
        InvalidCdSignal = CanErrorBase + 535,
        InvalidCommand1 = CanErrorBase + 536,
        InvalidDesgnSgnl = CanErrorBase + 537,
        InvalidMinMaxPositions = CanErrorBase + 538,
        InvalidateDsp = CanErrorBase + 539,
        InverterInitTimeout = CanErrorBase + 540,
        LowClosedLoopGain = CanErrorBase + 541,
        MinFeedback = CanErrorBase + 542,
        MoveBeyondLim = CanErrorBase + 543,
        MoveBeyondMax = CanErrorBase + 544,
        MoveBeyondMin = CanErrorBase + 545,
        MoveOutOfRange = CanErrorBase + 546,
        NegSwLimitActive = CanErrorBase + 547,
        PosSwLimitActive = CanErrorBase + 548,
        PosnMoveErr = CanErrorBase + 549,
        PsdTimeOut = CanErrorBase + 550,
        SWLimit = CanErrorBase + 551,
        SinusoidalCommutation = CanErrorBase + 552,
        SoftWareLimit = CanErrorBase + 553,
        StrtPostnGtThanMax = CanErrorBase + 554,
        StrtPostnLessThanMin = CanErrorBase + 555,
        SwErr = CanErrorBase + 556
    }

    /// <summary>
    /// Defines members for *all* persistable Can Errors.
    /// </summary>
    public interface ICanError
    {
        /// <summary>
        /// Gets the unique Can error code.
        /// </summary>
        CanErrorCode ErrorCode { get; }

        /// <summary>
        /// Gets the associated error register argument.
        /// </summary>
        DS301.EmcyErrorRegister ErrorRegister { get; }

        /// <summary>
        /// Gets the emergency message that represents the error that just occurs or
        /// was just reset.
        /// </summary>
        /// <remarks>
        /// Depending upon the node implementation; a standard device asynchronously produces
        /// emergency errors when an error is reset (with zero for errors) or a new error has
        /// occurred. This property represents the last message produced from the node.
        /// </remarks>
        DS301.CanEmergencyMsg EmergencyMessage { get; }
    }

    /// <summary>
    /// Defines members for *all* non-persistable Can Errors.
    /// </summary>
    internal interface IErrorHandlingEntry : ICanError
    {
        /// <summary>
        /// Adds an Error object from the ErrorHandling namespace to the code, register and
        /// emergency message inherited from ICanError. Because the interface is internal, only this
        /// assembly can implement or consume it.
        /// </summary>
        Error Error { get; }
    }
}
