/*
 * Exposes a motion drive on a CAN network through DS402 objects: a private Registers enum maps to
 * index/subindex pairs, and each pair is resolved to a CommunicationVarObject from the node's
 * dictionary. Initialization resolves those objects, wires transmit-PDO fields to per-register
 * handlers, runs the base initialization and then requests every enabled transmit PDO to fill the
 * cached fields. Getters return the PDO-cached value or, when an object is not PDO-mapped or
 * minimal processing is on, read the dictionary directly. Both paths go through On...Changed
 * methods, which update the cache and raise events only on change. Verification checks mandatory
 * objects and builds the supported-mode list that gates SetModeOfOperation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Subclasses CanNode and overrides its initialization, event-registration and verification
    /// hooks. State shared between those hooks lives in the instance fields below. The register
    /// table is static and shared by all instances.
    /// </summary>
    [ActivationFactory("DS402Device", false)]
    public class DS402Device : CanNode, IVerifyConfigurationByRegister
    {
        /// <summary>
        /// Groups each register by the operating mode that must be supported before it is verified
        /// or resolved eagerly. ModeToModesOfOperation turns Common into ModesOfOperation.Unknown,
        /// which this class never adds to supportedModesOfOperation, so Common entries are handled
        /// only by the branches that test for Common explicitly.
        /// </summary>
        private enum Mode
        {
            Common,
            ProfilePosition,
            Homing,
            ProfileVelocity,
            InterpolatedPosition
        }

        /// <summary>
        /// Every value must have an entry in baseIndices. VerifyDeviceConfiguration,
        /// SetCommunicationVarObjects and InitializeMemberVariables iterate Enum.GetValues and
        /// index the dictionary directly, so a value without an entry throws KeyNotFoundException.
        /// </summary>
        private enum Registers
        {
            Error,
            ManufacturerStatus,
            ProducerHeartbeatTime,
            AbortConnectionOptionCode,
            ErrorCode,
            MotorType,
            MotorCatalogNumber,
            MotorManufacturer,
            HttpMotorCatalogAddress,
            MotorCalibrationDate,
            MotorServicePeriod,
            SupportedDriveModes,
            DriveCatalogNumber,
            DriveManufacturer,
            HttpDriveCatalogAddress,
            DigitalInputs,
            DigitalOutputs_PhysicalOutputs,
            DigitalOutputs_BitMask,
            ControlWord,
            StatusWord,
            ShutdownOptionCode,
            DisableOperationOptionCode,
            QuickStopOptionCode,
            HaltOptionCode,
            FaultReactionOptionCode,
            ModesOfOperation,
            ModesOfOperationDisplay,
            TargetPosition,
            MinPositionRangeLimit,
            MaxPositionRangeLimit,
            MinPositionLimit,
            MaxPositionLimit,
            MaxProfileVelocity,
            MaxMotorSpeed,
            ProfileVelocity,
            EndVelocity,
            ProfileAcceleration,
            ProfileDeceleration,
            QuickStopDeceleration,
            MotionProfileType,
            MaxAcceleration,
            MaxDeceleration,
            HomeOffset,
            ExtendedHomingMethod,
            HomingMethod,
            HomingSpeed_Switch,
            HomingSpeed_Zero,
            HomingAcceleration,
            PositionDemandValue,
            PositionActualValueInternal,
            PositionActualValue,
            FollowingErrorWindow,
            FollowingErrorTimeOut,
            PositionWindow,
            PositionWindowTime,
            FollowingErrorActualValue,
            ControlEffort,
            PositionDemandValueInternal,
            PvtSegmentCommand,
            TrajectoryBufferFreeCount,
            TrajectoryBufferStatus,
            NextTrajectorySegmentId,
            VelocitySensorActualValue,
            SensorSelectionCode,
            VelocityDemandValue,
            VelocityActualValue,
            VelocityWindow,
            VelocityWindowTime,
            VelocityThreshold,
            VelocityThresholdTime,
            TargetVelocity,
            MaxSlipage,
            VelocityControlParameter_Gain,
            VelocityControlParameter_IntegrationTimeConstant,
            OutputPinLevelControl,
        }

        /// <summary>
        /// Static description of one register. Required decides whether the register is resolved
        /// eagerly and verified at all. Mandatory decides whether a missing or incompatible object
        /// aborts verification with an exception or is only logged. Mode names the operating mode
        /// that must be supported for the mode-specific checks. Lazy lookups through
        /// GetAxisVarObject ignore Required, so a non-required register can still be read on
        /// demand.
        /// </summary>
        private struct CanIndex
        {
            public readonly UInt16 Index;
            public readonly byte SubIndex;
            public readonly bool Required;
            public readonly bool Mandatory;
            public readonly Mode Mode;

            public CanIndex(UInt16 index, byte subIndex, bool required, bool mandatory, Mode mode)
            {
                Index = index;
                SubIndex = subIndex;
                Required = required;
                Mandatory = mandatory;
                Mode = mode;
            }
        }

        /// <summary>
        /// Indices here are base values. GetAxisVarObject adds the module offset to those at or
        /// above 0x6000, so ControlWord 0x6040 becomes 0x7040 for module 2 (2 × 0x800 = 0x1000).
        /// Entries below 0x6000, such as the predefined error registers and 0x2010 to 0x2013, stay
        /// fixed in those lookups.
        /// </summary>
        private static readonly CanIndex ErrorRegisterBaseIndex =
            new CanIndex(PredefinedObjectIndex.ErrorRegister, 0, true, true, Mode.Common);
        private static readonly CanIndex ManufacturerStatusRegisterBaseIndex =
            new CanIndex(PredefinedObjectIndex.ManufacturerStatusRegister, 0, true, true, Mode.Common);
        /// <summary>
        /// This entry is Mandatory but not Required. Every check that reads Mandatory is reached
        /// only for Required entries, so this entry is neither verified nor resolved eagerly. The
        /// same holds for PositionActualValue, both HomingSpeed entries, VelocitySensorActualValue
        /// and VelocityActualValue. It is looked up only on demand.
        /// </summary>
        private static readonly CanIndex ProducerHeartbeatTimeBaseIndex =
            new CanIndex(PredefinedObjectIndex.ProducerHeartbeatTime, 0, false, true, Mode.Common);
        private static readonly CanIndex AbortConnectionOptionCodeBaseIndex =
            new CanIndex(0x6007, 0, false, false, Mode.Common);
        private static readonly CanIndex ErrorCodeBaseIndex =
            new CanIndex(0x603F, 0, false, false, Mode.Common);
        private static readonly CanIndex MotorTypeBaseIndex =
            new CanIndex(0x6402, 0, false, false, Mode.Common);
        private static readonly CanIndex MotorCatalogNumberBaseIndex =
            new CanIndex(0x6403, 0, false, false, Mode.Common);
        private static readonly CanIndex MotorManufacturerBaseIndex =
            new CanIndex(0x6404, 0, false, false, Mode.Common);
        private static readonly CanIndex HttpMotorCatalogAddressBaseIndex =
            new CanIndex(0x6405, 0, false, false, Mode.Common);
        private static readonly CanIndex MotorCalibrationDateBaseIndex =
            new CanIndex(0x6406, 0, false, false, Mode.Common);
        private static readonly CanIndex MotorServicePeriodBaseIndex =
            new CanIndex(0x6407, 0, false, false, Mode.Common);
        /// <summary>
        /// Required but not Mandatory. VerifyDeviceConfiguration also singles out index 0x6502, so
        /// a missing object is only logged, and the SupportedDriveModes property then returns its
        /// built-in default set.
        /// </summary>
        private static readonly CanIndex SupportedDriveModesBaseIndex =
            new CanIndex(0x6502, 0, true, false, Mode.Common);
        private static readonly CanIndex DriveCatalogNumberBaseIndex =
            new CanIndex(0x6503, 0, false, false, Mode.Common);
        private static readonly CanIndex DriveManufacturerBaseIndex =
            new CanIndex(0x6504, 0, false, false, Mode.Common);
        private static readonly CanIndex HttpDriveCatalogAddressBaseIndex =
            new CanIndex(0x6505, 0, false, false, Mode.Common);
        private static readonly CanIndex DigitalInputsBaseIndex =
            new CanIndex(0x60FD, 0, true, false, Mode.Common);
        /// <summary>
        /// Physical outputs and bit mask share index 0x60FE and differ only in subindex 1 and 2.
        /// The same pairing of one index with subindex 1 and 2 is used for 0x607B, 0x607D, 0x6099
        /// and 0x60F9.
        /// </summary>
        private static readonly CanIndex DigitalOutputsPhysicalOutputsBaseIndex =
            new CanIndex(0x60FE, 1, false, false, Mode.Common);
        private static readonly CanIndex DigitalOutputsBitMaskBaseIndex =
            new CanIndex(0x60FE, 2, false, false, Mode.Common);
        /// <summary>
        /// Index 0x2194 is below 0x6000, so GetAxisVarObject never shifts it by the module offset.
        /// It is the object behind the output-pin read and write methods near the end of the class.
        /// </summary>
        private static readonly CanIndex OutputPinLevelControlIndex =
            new CanIndex(0x2194, 0, true, false, Mode.Common);
        private static readonly CanIndex ControlWordBaseIndex =
            new CanIndex(0x6040, 0, true, true, Mode.Common);
        private static readonly CanIndex StatusWordBaseIndex =
            new CanIndex(0x6041, 0, true, true, Mode.Common);
        private static readonly CanIndex ShutdownOptionCodeBaseIndex =
            new CanIndex(0x605b, 0, false, false, Mode.Common);
        private static readonly CanIndex DisableOperationOptionCodeBaseIndex =
            new CanIndex(0x605c, 0, false, false, Mode.Common);
        private static readonly CanIndex QuickStopOptionCodeBaseIndex =
            new CanIndex(0x605A, 0, false, false, Mode.Common);
        private static readonly CanIndex HaltOptionCodeBaseIndex =
            new CanIndex(0x605d, 0, false, false, Mode.Common);
        private static readonly CanIndex FaultReactionOptionCodeBaseIndex =
            new CanIndex(0x605e, 0, false, false, Mode.Common);
        private static readonly CanIndex ModesOfOperationBaseIndex =
            new CanIndex(0x6060, 0, true, true, Mode.Common);
        private static readonly CanIndex ModesOfOperationDisplayBaseIndex =
            new CanIndex(0x6061, 0, true, true, Mode.Common);
        private static readonly CanIndex TargetPositionBaseIndex =
            new CanIndex(0x607A, 0, true, true, Mode.ProfilePosition);
        private static readonly CanIndex MinPositionRangeLimitBaseIndex =
            new CanIndex(0x607B, 1, false, false, Mode.ProfilePosition);
        private static readonly CanIndex MaxPositionRangeLimitBaseIndex =
            new CanIndex(0x607B, 2, false, false, Mode.ProfilePosition);
        private static readonly CanIndex MinPositionLimitBaseIndex =
            new CanIndex(0x607D, 1, false, false, Mode.ProfilePosition);
        private static readonly CanIndex MaxPositionLimitBaseIndex =
            new CanIndex(0x607D, 2, false, false, Mode.ProfilePosition);
        private static readonly CanIndex MaxProfileVelocityBaseIndex =
            new CanIndex(0x607F, 0, false, false, Mode.ProfilePosition);
        private static readonly CanIndex MaxMotorSpeedBaseIndex =
            new CanIndex(0x6080, 0, false, false, Mode.ProfilePosition);
        private static readonly CanIndex ProfileVelocityBaseIndex =
            new CanIndex(0x6081, 0, true, true, Mode.ProfilePosition);
        private static readonly CanIndex EndVelocityBaseIndex =
            new CanIndex(0x6082, 0, false, false, Mode.ProfilePosition);
        private static readonly CanIndex ProfileAccelerationBaseIndex =
            new CanIndex(0x6083, 0, true, true, Mode.ProfilePosition);
        private static readonly CanIndex ProfileDecelerationBaseIndex =
            new CanIndex(0x6084, 0, true, false, Mode.ProfilePosition);
        private static readonly CanIndex QuickStopDecelerationBaseIndex =
            new CanIndex(0x6085, 0, false, false, Mode.ProfilePosition);
        private static readonly CanIndex MotionProfileTypeBaseIndex =
            new CanIndex(0x6086, 0, true, true, Mode.ProfilePosition);
        private static readonly CanIndex MaxAccelerationBaseIndex =
            new CanIndex(0x60C5, 0, false, false, Mode.ProfilePosition);
        private static readonly CanIndex MaxDecelerationBaseIndex =
            new CanIndex(0x60c6, 0, false, false, Mode.ProfilePosition);
        private static readonly CanIndex HomeOffsetBaseIndex =
            new CanIndex(0x607C, 0, true, false, Mode.Homing);
        private static readonly CanIndex HomingMethodBaseIndex =
            new CanIndex(0x6098, 0, true, true, Mode.Homing);
        private static readonly CanIndex HomingSpeedSwitchBaseIndex =
            new CanIndex(0x6099, 1, false, true, Mode.Homing);
        private static readonly CanIndex HomingSpeedZeroBaseIndex =
            new CanIndex(0x6099, 2, false, true, Mode.Homing);
        private static readonly CanIndex HomingAccelerationBaseIndex =
            new CanIndex(0x609A, 0, false, false, Mode.Homing);
        private static readonly CanIndex ExtendedHomingMethodBaseIndex =
            new CanIndex(0x2352, 0, true, false, Mode.Homing);
        private static readonly CanIndex PositionDemandValueBaseIndex =
            new CanIndex(0x6062, 0, true, false, Mode.Common);
        private static readonly CanIndex PositionActualValueInternalBaseIndex =
            new CanIndex(0x6063, 0, false, false, Mode.Common);
        private static readonly CanIndex PositionActualValueBaseIndex =
            new CanIndex(0x6064, 0, false, true, Mode.Common);
        private static readonly CanIndex FollowingErrorWindowBaseIndex =
            new CanIndex(0x6065, 0, false, false, Mode.Common);
        private static readonly CanIndex FollowingErrorTimeOutBaseIndex =
            new CanIndex(0x6066, 0, false, false, Mode.Common);
        private static readonly CanIndex PositionWindowBaseIndex =
            new CanIndex(0x6067, 0, false, false, Mode.Common);
        private static readonly CanIndex PositionWindowTimeBaseIndex =
            new CanIndex(0x6068, 0, false, false, Mode.Common);
        private static readonly CanIndex FollowingErrorActualValueBaseIndex =
            new CanIndex(0x60F4, 0, false, false, Mode.Common);
        private static readonly CanIndex ControlEffortBaseIndex =
            new CanIndex(0x60FA, 0, false, false, Mode.Common);
        private static readonly CanIndex PositionDemandValueInternalBaseIndex =
            new CanIndex(0x60FC, 0, false, false, Mode.Common);
        /// <summary>
        /// These four trajectory-buffer entries belong to InterpolatedPosition mode and sit below
        /// 0x6000, so GetAxisVarObject does not shift them. The second verification loop in
        /// VerifyDeviceConfiguration adds the module offset to every index, these included.
        /// </summary>
        private static readonly CanIndex PvtSegmentCommandBaseIndex =
            new CanIndex(0x2010, 0, true, false, Mode.InterpolatedPosition);
        private static readonly CanIndex TrajectoryBufferFreeCountBaseIndex =
            new CanIndex(0x2011, 0, true, false, Mode.InterpolatedPosition);
        private static readonly CanIndex TrajectoryBufferStatusBaseIndex =
            new CanIndex(0x2012, 0, true, false, Mode.InterpolatedPosition);
        private static readonly CanIndex NextTrajectorySegmentIdBaseIndex =
            new CanIndex(0x2013, 0, true, false, Mode.InterpolatedPosition);
        private static readonly CanIndex VelocitySensorActualValueBaseIndex =
            new CanIndex(0x6069, 0, false, true, Mode.ProfileVelocity);
        private static readonly CanIndex SensorSelectionCodeBaseIndex =
            new CanIndex(0x606A, 0, false, false, Mode.ProfileVelocity);
        private static readonly CanIndex VelocityDemandValueBaseIndex =
            new CanIndex(0x606B, 0, true, true, Mode.ProfileVelocity);
        private static readonly CanIndex VelocityActualValueBaseIndex =
            new CanIndex(0x606c, 0, false, true, Mode.ProfileVelocity);
        private static readonly CanIndex VelocityWindowBaseIndex =
            new CanIndex(0x606D, 0, false, false, Mode.ProfileVelocity);
        private static readonly CanIndex VelocityWindowTimeBaseIndex =
            new CanIndex(0x606E, 0, false, false, Mode.ProfileVelocity);
        private static readonly CanIndex VelocityThresholdBaseIndex =
            new CanIndex(0x606F, 0, false, false, Mode.ProfileVelocity);
        private static readonly CanIndex VelocityThresholdTimeBaseIndex =
            new CanIndex(0x6070, 0, false, false, Mode.ProfileVelocity);
        private static readonly CanIndex TargetVelocityBaseIndex =
            new CanIndex(0x60ff, 0, true, true, Mode.ProfileVelocity);
        private static readonly CanIndex MaxSlipageBaseIndex =
            new CanIndex(0x60f8, 0, false, false, Mode.ProfileVelocity);
        private static readonly CanIndex VelocityControlParameterGainBaseIndex =
            new CanIndex(0x60f9, 1, false, false, Mode.ProfileVelocity);
        private static readonly CanIndex VelocityControlParameterIntegrationTimeConstantBaseIndex =
            new CanIndex(0x60f9, 2, false, false, Mode.ProfileVelocity);

        private static readonly ILog log = LogManager.GetLogger(typeof(DS402Device));
        /// <summary>
        /// Captured from the current culture in InitializeMemberVariables. It is used only to
        /// format debug log output.
        /// </summary>
        private NumberFormatInfo numberFormatInfo;

        /// <summary>
        /// Filled once in the static constructor and only read afterwards. All instances share it.
        /// </summary>
        private static readonly Dictionary<Registers, CanIndex> baseIndices = new Dictionary<Registers, CanIndex>();
        /// <summary>
        /// Values last seen from PDOs or from direct reads. They are written only by the
        /// On...Changed methods, which compare against them to decide whether to raise an event.
        /// The starting values set in InitializeMemberVariables therefore decide whether the first
        /// observed value counts as a change.
        /// </summary>
        private UInt16 currentState;
        private ModesOfOperation currentModeOfOperation;
        private UInt16 currentStatusword;
        private UInt16 currentControlword;
        private EmcyErrorRegister currentErrorRegister;
        private UInt32 currentManufacturerStatusRegister;
        private Int32 currentPositionDemandValue;
        private Int32 currentPositionErrorValue;
        private Int32 currentVelocityDemandValue;
        private UInt16 currentTrajectoryBufferFreeCount;
        private TrajectoryBufferStatus currentTrajectoryBufferStatus;
        private UInt16 currentNextTrajectorySegmentId;
        private UInt32 digitalInputs;
        /// <summary>
        /// Per-register cache of resolved dictionary objects. Every Registers value is pre-seeded
        /// with null, so the indexer in GetAxisVarObject never throws. A null entry means not yet
        /// found, and that lookup is retried on each call.
        /// </summary>
        private Dictionary<Registers, CommunicationVarObject> commObjects;
        /// <summary>
        /// Filled from the SupportedDriveModes bits during VerifyDeviceConfiguration. While it is
        /// empty, SetModeOfOperation rejects every mode and SetCommunicationVarObjects resolves
        /// only Common registers eagerly.
        /// </summary>
        private List<ModesOfOperation> supportedModesOfOperation;
        private bool verifyConfigurationByComparingRegister;
        private Ellalin.Metrology.Can.CanIndex verifyConfigurationRegister; 
        /// <summary>
        /// True by default. Only RequireFullPdoProcessing clears it, and only before
        /// initialization. While true, the control, status, mode and trajectory objects are not
        /// wired to PDO handlers, so their getters always read the dictionary.
        /// </summary>
        private bool minimalPdoProcessing;
        /// <summary>
        /// COB-IDs of transmit PDOs that carry at least one wired object. In minimal mode
        /// RegisterTrasmitPdos registers only these. InitializeTransmitPDOProccessing adds each ID
        /// once.
        /// </summary>
        private List<UInt32> registerCobIds;

        /// <summary>
        /// Builds the register table once per process. Dictionary.Add throws on a duplicate key, so
        /// each Registers value must appear exactly once here.
        /// </summary>
        static DS402Device()
        {
            baseIndices.Add(Registers.Error, ErrorRegisterBaseIndex);
            baseIndices.Add(Registers.ManufacturerStatus, ManufacturerStatusRegisterBaseIndex);
            baseIndices.Add(Registers.ProducerHeartbeatTime, ProducerHeartbeatTimeBaseIndex);
            baseIndices.Add(Registers.AbortConnectionOptionCode, AbortConnectionOptionCodeBaseIndex);
            baseIndices.Add(Registers.ErrorCode, ErrorCodeBaseIndex);
            baseIndices.Add(Registers.MotorType, MotorTypeBaseIndex);
            baseIndices.Add(Registers.MotorCatalogNumber, MotorCatalogNumberBaseIndex);
            baseIndices.Add(Registers.MotorManufacturer, MotorManufacturerBaseIndex);
            baseIndices.Add(Registers.HttpMotorCatalogAddress, HttpMotorCatalogAddressBaseIndex);
            baseIndices.Add(Registers.MotorCalibrationDate, MotorCalibrationDateBaseIndex);
            baseIndices.Add(Registers.MotorServicePeriod, MotorServicePeriodBaseIndex);
            baseIndices.Add(Registers.SupportedDriveModes, SupportedDriveModesBaseIndex);
            baseIndices.Add(Registers.DriveCatalogNumber, DriveCatalogNumberBaseIndex);
            baseIndices.Add(Registers.DriveManufacturer, DriveManufacturerBaseIndex);
            baseIndices.Add(Registers.HttpDriveCatalogAddress, HttpDriveCatalogAddressBaseIndex);
            baseIndices.Add(Registers.DigitalInputs, DigitalInputsBaseIndex);
            baseIndices.Add(Registers.DigitalOutputs_PhysicalOutputs, DigitalOutputsPhysicalOutputsBaseIndex);
            baseIndices.Add(Registers.DigitalOutputs_BitMask, DigitalOutputsBitMaskBaseIndex);
            baseIndices.Add(Registers.ControlWord, ControlWordBaseIndex);
            baseIndices.Add(Registers.StatusWord, StatusWordBaseIndex);
            baseIndices.Add(Registers.ShutdownOptionCode, ShutdownOptionCodeBaseIndex);
            baseIndices.Add(Registers.DisableOperationOptionCode, DisableOperationOptionCodeBaseIndex);
            baseIndices.Add(Registers.QuickStopOptionCode, QuickStopOptionCodeBaseIndex);
            baseIndices.Add(Registers.HaltOptionCode, HaltOptionCodeBaseIndex);
            baseIndices.Add(Registers.FaultReactionOptionCode, FaultReactionOptionCodeBaseIndex);
            baseIndices.Add(Registers.ModesOfOperation, ModesOfOperationBaseIndex);
            baseIndices.Add(Registers.ModesOfOperationDisplay, ModesOfOperationDisplayBaseIndex);
            baseIndices.Add(Registers.TargetPosition, TargetPositionBaseIndex);
            baseIndices.Add(Registers.MinPositionRangeLimit, MinPositionRangeLimitBaseIndex);
            baseIndices.Add(Registers.MaxPositionRangeLimit, MaxPositionRangeLimitBaseIndex);
            baseIndices.Add(Registers.MinPositionLimit, MinPositionLimitBaseIndex);
            baseIndices.Add(Registers.MaxPositionLimit, MaxPositionLimitBaseIndex);
            baseIndices.Add(Registers.MaxProfileVelocity, MaxProfileVelocityBaseIndex);
            baseIndices.Add(Registers.MaxMotorSpeed, MaxMotorSpeedBaseIndex);
            baseIndices.Add(Registers.ProfileVelocity, ProfileVelocityBaseIndex);
            baseIndices.Add(Registers.EndVelocity, EndVelocityBaseIndex);
            baseIndices.Add(Registers.ProfileAcceleration, ProfileAccelerationBaseIndex);
            baseIndices.Add(Registers.ProfileDeceleration, ProfileDecelerationBaseIndex);
            baseIndices.Add(Registers.QuickStopDeceleration, QuickStopDecelerationBaseIndex);
            baseIndices.Add(Registers.MotionProfileType, MotionProfileTypeBaseIndex);
            baseIndices.Add(Registers.MaxAcceleration, MaxAccelerationBaseIndex);
            baseIndices.Add(Registers.MaxDeceleration, MaxDecelerationBaseIndex);
            baseIndices.Add(Registers.HomeOffset, HomeOffsetBaseIndex);
            baseIndices.Add(Registers.ExtendedHomingMethod, ExtendedHomingMethodBaseIndex);
            baseIndices.Add(Registers.HomingMethod, HomingMethodBaseIndex);
            baseIndices.Add(Registers.HomingSpeed_Switch, HomingSpeedSwitchBaseIndex);
            baseIndices.Add(Registers.HomingSpeed_Zero, HomingSpeedZeroBaseIndex);
            baseIndices.Add(Registers.HomingAcceleration, HomingAccelerationBaseIndex);
            baseIndices.Add(Registers.PositionDemandValue, PositionDemandValueBaseIndex);
            baseIndices.Add(Registers.PositionActualValueInternal, PositionActualValueInternalBaseIndex);
            baseIndices.Add(Registers.PositionActualValue, PositionActualValueBaseIndex);
            baseIndices.Add(Registers.FollowingErrorWindow, FollowingErrorWindowBaseIndex);
            baseIndices.Add(Registers.FollowingErrorTimeOut, FollowingErrorTimeOutBaseIndex);
            baseIndices.Add(Registers.PositionWindow, PositionWindowBaseIndex);
            baseIndices.Add(Registers.PositionWindowTime, PositionWindowTimeBaseIndex);
            baseIndices.Add(Registers.FollowingErrorActualValue, FollowingErrorActualValueBaseIndex);
            baseIndices.Add(Registers.ControlEffort, ControlEffortBaseIndex);
            baseIndices.Add(Registers.PositionDemandValueInternal, PositionDemandValueInternalBaseIndex);
            baseIndices.Add(Registers.PvtSegmentCommand, PvtSegmentCommandBaseIndex);
            baseIndices.Add(Registers.TrajectoryBufferFreeCount, TrajectoryBufferFreeCountBaseIndex);
            baseIndices.Add(Registers.TrajectoryBufferStatus, TrajectoryBufferStatusBaseIndex);
            baseIndices.Add(Registers.NextTrajectorySegmentId, NextTrajectorySegmentIdBaseIndex);
            baseIndices.Add(Registers.VelocitySensorActualValue, VelocitySensorActualValueBaseIndex);
            baseIndices.Add(Registers.SensorSelectionCode, SensorSelectionCodeBaseIndex);
            baseIndices.Add(Registers.VelocityDemandValue, VelocityDemandValueBaseIndex);
            baseIndices.Add(Registers.VelocityActualValue, VelocityActualValueBaseIndex);
            baseIndices.Add(Registers.VelocityWindow, VelocityWindowBaseIndex);
            baseIndices.Add(Registers.VelocityWindowTime, VelocityWindowTimeBaseIndex);
            baseIndices.Add(Registers.VelocityThreshold, VelocityThresholdBaseIndex);
            baseIndices.Add(Registers.VelocityThresholdTime, VelocityThresholdTimeBaseIndex);
            baseIndices.Add(Registers.TargetVelocity, TargetVelocityBaseIndex);
            baseIndices.Add(Registers.MaxSlipage, MaxSlipageBaseIndex);
            baseIndices.Add(Registers.VelocityControlParameter_Gain, VelocityControlParameterGainBaseIndex);
            baseIndices.Add(Registers.VelocityControlParameter_IntegrationTimeConstant, VelocityControlParameterIntegrationTimeConstantBaseIndex);
            baseIndices.Add(Registers.OutputPinLevelControl, OutputPinLevelControlIndex);
        }

        /// <summary>
        /// Both constructors run InitializeMemberVariables, so every cache and collection exists
        /// before any hook or getter runs. The IDS301Device overload also hands the communication
        /// device to CanNode.
        /// </summary>
        public DS402Device()
        {
            InitializeMemberVariables();
        }

        [CLSCompliant(false)]
        public DS402Device(IDS301Device comDev)
            :base(comDev)
        {
            InitializeMemberVariables();
        }

        /// <summary>
        /// Accepts 0 through 7; anything else throws ArgumentOutOfRangeException. Each step moves
        /// the profile index range by 0x800, so module 7 shifts 0x6040 to 0x9840 (7 × 0x800 =
        /// 0x3800). The getter returns the inherited backing value unchecked, and lookups still
        /// clamp it with Math.Max(0, ...).
        /// </summary>
        public override int MultipleDeviceProfileModuleNumber
        {
            get
            {
                return InnerMultipleDeviceProfileModuleNumber;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", value,
                                                          string.Format("device profile module number is less than zero."));
                }
                if (value >= 8)
                {
                    throw new ArgumentOutOfRangeException("value", value,
                                                          string.Format("device profile module number is greater than the maximum allowed."));
                }
                InnerMultipleDeviceProfileModuleNumber = value;
            }
        }

        [CLSCompliant(false)]
        public UInt32 ManufacturerStatusRegister
        {
            // Returns the cached value when the object is transmit-PDO mapped. Otherwise it reads
            // the dictionary and passes a changed value through
            // OnManufacturerStatusRegisterChanged, so the cache and the event stay in step. Unlike
            // Statusword it ignores minimalPdoProcessing, because InitializeTransmitPDOProccessing
            // wires this object to a handler in either processing mode whenever IsInitialized is
            // false.
            get
            {
                UInt32 result = currentManufacturerStatusRegister;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ManufacturerStatus);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }

                if (!commVarObj.IsTransmitPdoMapped)
                {
                    UInt32 val = GetDeviceDictionaryUInt32(commVarObj.Name);
                    if (val != currentManufacturerStatusRegister)
                    {
                        OnManufacturerStatusRegisterChanged(new ManufacturerStatusRegisterChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(numberFormatInfo, "ManufacturerStatusRegister: 0x{0:X}", result);
                }
                return result;
            }
        }

        /// <summary>
        /// The order of steps matters. Objects are resolved before PDO processors are built from
        /// them, and the base initialization runs next. Only then are all transmit PDOs requested
        /// to fill the caches. An SdoException anywhere in the sequence is logged and swallowed,
        /// and the hardware state is then not set to Connected.
        /// </summary>
        protected override void InitializeImplementation()
        {
            try
            {
                SetCommunicationVarObjects();

                InitializeTransmitPDOProccessing();
            
                base.InitializeImplementation();

                MakeDeviceStateCurrent();
                // Reached only when every step above completed without throwing.
                SetHardwareDeviceState(HardwareDeviceState.Connected);
            }
            catch (SdoException sdoex)
            {
                string message =
                    ExceptionFormatter.FormatDescription(
                        string.Format("Caught exception initializing node 0x{0:X}", NodeId), sdoex);
                log.Error(message);
            }
        }

        /// <summary>
        /// Refreshes the cached values by requesting every enabled transmit PDO and waiting for the
        /// handlers to process them.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            MakeDriveStateCurrent();
        }

        /// <summary>
        /// Routes emergency messages for this node id to OnReceiveEmcyEvent, which re-raises them
        /// as EmergencyMessage.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {
            RegisterCanEmcyEvent(NodeId, OnReceiveEmcyEvent);
        }

        protected override void RegisterPdoEvents()
        {
            RegisterTrasmitPdos();
        }

        /// <summary>
        /// Runs in three passes. The first checks Required Common registers against the dictionary.
        /// The second derives supportedModesOfOperation from the SupportedDriveModes bits. The
        /// third verifies the Required registers of each supported mode at their offset index.
        /// Mandatory failures throw IncompatibleObjectDictionaryException; other gaps are only
        /// logged.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            ReadOnlyCommunicationVarObjectCollection commVarObjs = Dictionary.CommunicationVarObjects;

            foreach (Registers register in Enum.GetValues(typeof(Registers)))
            {
                CanIndex index = baseIndices[register];
                if (index.Mode == Mode.Common && index.Required)
                {
                    CommunicationVarObject commVarObj = GetAxisVarObject(register, commVarObjs);
                    if (commVarObj == null)
                    {
                        // SupportedDriveModes (0x6502) is only logged when missing, even though
                        // its entry is Required. The property then falls back to its default mode
                        // set.
                        if(index.Index == 0x6502)
                        { 
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Device 0x{0:x} Register {1} : No comm object.", NodeId, register);
                            }
                        }
                        else
                        {
                            // A Required Common register that is not Mandatory, such as
                            // DigitalInputs or PositionDemandValue, may be absent with only a
                            // debug message. ControlWord, StatusWord and the modes-of-operation
                            // pair must be present.
                            if (!index.Mandatory)
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.DebugFormat("Device 0x{0:x} Register {1} : No comm object. Not mandatory.", NodeId, register);
                                }
                            }
                            else
                            {
                                string errorMessage = string.Format("Device 0x{0:x} Register {1} : Missing mandatory comm object.",
                                                                    NodeId, register);
                                throw new IncompatibleObjectDictionaryException(errorMessage);
                            }
                        }
                    }
                    else
                    {
                        // Uses the resolved object's own index and subindex, which already include
                        // any module offset applied by GetAxisVarObject.
                        VerifyCommunicationVarObject(commVarObj.Index, commVarObj.SubIndex);
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Device 0x{0:x} Register {1} verified", NodeId, register);
                        }
                    }
                }
            }

            //Get the supported modes
            SupportedDriveModes supDriveModes = SupportedDriveModes;
            // Each supported-mode bit adds one ModesOfOperation value. Torque and Velocity are
            // added as well, although no register in the table belongs to them. The list is
            // appended to, not rebuilt.
            if ((supDriveModes & SupportedDriveModes.Homing) == SupportedDriveModes.Homing)
            {
                supportedModesOfOperation.Add(ModesOfOperation.HomingMode);
            }
            if ((supDriveModes & SupportedDriveModes.InterpolayedPosition) == SupportedDriveModes.InterpolayedPosition)
            {
                supportedModesOfOperation.Add(ModesOfOperation.InterpolatedPositionMode);
            }
            if ((supDriveModes & SupportedDriveModes.ProfilePosition) == SupportedDriveModes.ProfilePosition)
            {
                supportedModesOfOperation.Add(ModesOfOperation.ProfilePositionMode);
            }
            if ((supDriveModes & SupportedDriveModes.ProfileVelocity) == SupportedDriveModes.ProfileVelocity)
            {
                supportedModesOfOperation.Add(ModesOfOperation.ProfileVelocityMode);
            }
            if ((supDriveModes & SupportedDriveModes.Torque) == SupportedDriveModes.Torque)
            {
                supportedModesOfOperation.Add(ModesOfOperation.TorqueProfileMode);
            }
            if ((supDriveModes & SupportedDriveModes.Velocity) == SupportedDriveModes.Velocity)
            {
                supportedModesOfOperation.Add(ModesOfOperation.VelocityMode);
            }

            // The offset is the module number times 0x800; for example, module 1 gives 0x800 and
            // module 3 gives 0x1800. In this loop it is added to every base index, including those
            // below 0x6000.
            UInt16 deviceProfileModuleOffset = (UInt16)(Math.Max(0, MultipleDeviceProfileModuleNumber) * 0x800);

            foreach (Registers register in Enum.GetValues(typeof(Registers)))
            {
                CanIndex index = baseIndices[register];
                // Common maps to Unknown, which is never in the list, so this pass covers only
                // mode-specific registers. Common ones were handled in the first pass.
                ModesOfOperation mode = ModeToModesOfOperation(index.Mode);

                if (supportedModesOfOperation.Contains(mode) && index.Required)
                {
                    try
                    {
                        VerifyCommunicationVarObject(index.Index + deviceProfileModuleOffset, index.SubIndex);
                    }
                    catch (IncompatibleObjectDictionaryException)
                    {
                        // A missing or mismatched Mandatory object is rethrown. A non-mandatory
                        // one is logged and the pass continues, and the following debug line still
                        // reports it as verified.
                        if (index.Mandatory)
                        {
                            throw;
                        }
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Device 0x{0:x} Register {1} IncompatibleObjectDictionary", NodeId, register);
                        }
                    }

                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Device 0x{0:x} Register {1} verified", NodeId, register);
                    }
                }
            }
        }

        public bool VerifyConfigurationByComparingRegister
        {
            get
            {
                return verifyConfigurationByComparingRegister;
            }
            set
            {
                verifyConfigurationByComparingRegister = value;
            }
        }

        /// <summary>
        /// The text form is the index and subindex in hexadecimal joined by "sub", so index 0x1018
        /// with subindex 1 reads "1018sub1". The setter parses with CanIndex.Parse and copies only
        /// Index and SubIndex into the field. Its remaining members stay as constructed in
        /// InitializeMemberVariables.
        /// </summary>
        public string VerifyConfigurationRegister
        {
            get
            {
                Ellalin.Metrology.Can.CanIndex canIndex = verifyConfigurationRegister;
                return canIndex.Index.ToString("X") + "sub" + canIndex.SubIndex.ToString("X");
            }

            set
            {
                Ellalin.Metrology.Can.CanIndex canIndex = Ellalin.Metrology.Can.CanIndex.Parse(value);
                verifyConfigurationRegister.Index = canIndex.Index;
                verifyConfigurationRegister.SubIndex = canIndex.SubIndex;
            }
        }

        #region IDS402Device implementation
        /// <summary>
        /// Reads and writes the VelocityActualValue object directly, with no caching or events. It
        /// is looked up lazily, so it works although the entry is not Required. Throws
        /// ModeOfOperationNotSupportedException when the drive has no such object.
        /// </summary>
        public int ActualVelocity
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.VelocityActualValue);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                return GetDeviceDictionaryInt32(commVarObj.Name);
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.VelocityActualValue);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                SetDeviceDictionaryValue(commVarObj, BitConverter.GetBytes(value));
            }
        }

        [CLSCompliant(false)]
        public UInt16 Controlword
        {
            // Follows the same cached-or-read pattern as Statusword. In minimal mode the
            // controlword is never PDO-wired, so it is always read from the dictionary. A
            // differing value goes through OnControlwordChanged before being returned.
            get
            {
                UInt16 result = currentControlword;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ControlWord);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }

                if (minimalPdoProcessing || !commVarObj.IsTransmitPdoMapped)
                {
                    UInt16 val = GetDeviceDictionaryUInt16(commVarObj.Name);
                    if (val != currentControlword)
                    {
                        OnControlwordChanged(new ControlwordChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(numberFormatInfo, "Controlword: 0x{0:X}", result);
                }
                return result;
            }
        }

        /// <summary>
        /// Parses the configured ParameterValue of the ProfileAcceleration object rather than
        /// reading the drive. Returns 0 when the object is absent. On a failed parse only a debug
        /// message is logged, and the method returns whatever TryParseInt32 left in result.
        /// </summary>
        public int DefaultProfileAcceleration
        {
            get
            {
                int result = 0;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileAcceleration);
                if (commVarObj != null)
                {
                    string paramValue = commVarObj.ParameterValue;
                    if (!DictionaryEntryConverter.TryParseInt32(paramValue, out result))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat(
                                "IDString: {0} DefaultProfileAcceleration error in parsing value.",
                                DeviceIdString);
                        }
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Same as DefaultProfileAcceleration, for the ProfileDeceleration object. A drive without
        /// that object yields 0, not the acceleration value.
        /// </summary>
        public int DefaultProfileDeceleration
        {
            get
            {
                int result = 0;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileDeceleration);
                if (commVarObj != null)
                {
                    string paramValue = commVarObj.ParameterValue;
                    if (!DictionaryEntryConverter.TryParseInt32(paramValue, out result))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat(
                                "IDString: {0} DefaultProfileDeceleration error in parsing value.",
                                DeviceIdString);
                        }
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Same pattern for ProfileVelocity. The configured text is parsed; the drive's current
        /// value is not read.
        /// </summary>
        public int DefaultProfileVelocity
        {
            get
            {
                int result = 0;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileVelocity);
                if (commVarObj != null)
                {
                    string paramValue = commVarObj.ParameterValue;
                    if (!DictionaryEntryConverter.TryParseInt32(paramValue, out result))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat(
                                "IDString: {0} DefaultProfileVelocity error in parsing value.",
                                DeviceIdString);
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Throws NotSupportedException, not the mode exception, when the object is absent. Like
        /// ManufacturerStatusRegister it ignores minimalPdoProcessing, since digital inputs are
        /// PDO-wired in both modes. When the object is unmapped, the dictionary is read and a new
        /// value raises DigitalInputChanged.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 DigitalInputs
        {
            get
            {
                UInt32 result = digitalInputs;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.DigitalInputs);
                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }

                if (!commVarObj.IsTransmitPdoMapped)
                {
                    UInt32 val = GetDeviceDictionaryUInt32(commVarObj.Name);
                    if (result != val)
                    {
                        OnDigitalInputChanged(new DigitalInputChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(numberFormatInfo, "DigitalInputs: 0x{0:X}", result);
                }
                return result;
            }
        }

        /// <summary>
        /// Reads 0 when the drive lacks object 0x2352, which is never module-shifted, but writing
        /// then throws ModeOfOperationNotSupportedException. The value is sent as two bytes in host
        /// byte order from BitConverter.
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 ExtendedHomingMethod
        {
            get
            {
                UInt16 result = 0;
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ExtendedHomingMethod);
                if (commVarObj != null)
                {
                    result = GetDeviceDictionaryUInt16(commVarObj);
                }
                return result;
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ExtendedHomingMethod);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }

                byte[] val = BitConverter.GetBytes(value);
                SetDeviceDictionaryValue(commVarObj, val);
            }
        }
        /// <summary>
        /// Parses the configured ParameterValue of the extended homing object, not the drive's live
        /// value, and gives 0 when the object is absent. ParseUInt16 is not a Try method, so its
        /// own handling of unparsable text decides the outcome.
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 ExtendedHomingMethodParameter
        {
            get
            {
                UInt16 result = 0;
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ExtendedHomingMethod);
                if (commVarObj != null)
                {
                    result = DictionaryEntryConverter.ParseUInt16(commVarObj.ParameterValue);
                }
                return result;
            }
        }

        /// <summary>
        /// A missing object reads as 0, while writing then throws. The value goes through the
        /// name-based SetDeviceDictionaryValue overload rather than as a byte array.
        /// </summary>
        public int HomeOffset
        {
            get
            {
                int result = 0;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.HomeOffset);
                if (commVarObj != null)
                {
                    result = GetDeviceDictionaryInt32(commVarObj.Name);
                }

                return result;
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.HomeOffset);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }

                SetDeviceDictionaryValue(commVarObj.Name, value);
            }
        }
        /// <summary>
        /// Signed byte, matching the object's type. Both the getter and the setter throw
        /// ModeOfOperationNotSupportedException when the object is absent.
        /// </summary>
        [CLSCompliant(false)]
        public SByte HomingMethod
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.HomingMethod);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                return GetDeviceDictionarySByte(commVarObj.Name);
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.HomingMethod);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                SetDeviceDictionaryValue(commVarObj.Name, value);
            }
        }
        /// <summary>
        /// Returns the configured homing method parsed from ParameterValue, or 0 without the
        /// object. HomingMethod, by contrast, reads the drive.
        /// </summary>
        [CLSCompliant(false)]
        public SByte HomingMethodParameter
        {
            get
            {
                SByte result = 0;
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.HomingMethod);
                if (commVarObj != null)
                {
                    result = DictionaryEntryConverter.ParseSByte(commVarObj.ParameterValue);
                }
                return result;
            }
        }

        /// <summary>
        /// Has side effects: it writes the modes-of-operation object to homing mode, reads the
        /// statusword, then writes back the previously displayed mode unless that was Unknown.
        /// SetModeOfOperation throws if homing is not in supportedModesOfOperation, and the restore
        /// can throw likewise. Bit 12 (0x1000) counts only when bit 10 (0x400) is set. Statusword
        /// 0x1437 returns true; 0x1037 returns false because bit 10 is clear.
        /// </summary>
        public bool IsHomed
        {
            get
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("IDString: " + DeviceIdString + " IsHomed");
                }
                ModesOfOperation currentMode = ModesOfOperationDisplay;

                SetModeOfOperation(ModesOfOperation.HomingMode);

                UInt16 statusWord = Statusword;
                if (currentMode != ModesOfOperation.Unknown)
                {
                    SetModeOfOperation(currentMode);
                }

                bool selectedMode = ((statusWord & 0x400) == 0x400);
                bool homingAttained = ((statusWord & 0x1000) == 0x1000);
                if (selectedMode)
                {
                    return homingAttained;
                }

                return false;
            }
        }

        /// <summary>
        /// True only while the displayed mode is homing and the cached State equals 0x27. It then
        /// reports homing in progress unless both bit 10 and bit 12 are set: 0x0437 gives true,
        /// 0x1437 gives false. State is read before Statusword, so a state change found by that
        /// read affects only later calls.
        /// </summary>
        public bool IsHoming
        {
            get
            {
                ModesOfOperation currentMode = ModesOfOperationDisplay;
                if (currentMode != ModesOfOperation.HomingMode)
                {
                    return false;
                }

                UInt16 currentState = State;
                if (currentState != 0x27)
                {
                    return false;
                }

                UInt16 statusWord = Statusword;
                bool selectedMode = ((statusWord & 0x400) == 0x400);
                bool homingAttained = ((statusWord & 0x1000) == 0x1000);
                return (!selectedMode || !homingAttained);
            }
        }

        /// <summary>
        /// The meaning of the bits depends on the displayed mode. In homing and profile position
        /// mode, moving means bit 10 (0x400) is clear, so 0x0237 gives true. In profile velocity
        /// mode, moving means bit 12 (0x1000) is set. Any other mode returns false.
        /// </summary>
        public bool IsMoving
        {
            get
            {
                ModesOfOperation currentMode = ModesOfOperationDisplay;
                UInt16 statusWord = Statusword;

                if (currentMode == ModesOfOperation.HomingMode ||
                    currentMode == ModesOfOperation.ProfilePositionMode)
                {
                    return ((statusWord & 0x0400) != 0x0400);
                }

                if (currentMode == ModesOfOperation.ProfileVelocityMode)
                {
                    return ((statusWord & 0x1000) == 0x1000);
                }

                return false;
            }
        }

        /// <summary>
        /// The support checks are lookups only: each is true when the dictionary holds the object
        /// at its module-adjusted index. The drive is not read.
        /// </summary>
        public bool IsPositionRangeLimitMaxSupported
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MaxPositionRangeLimit);
                return (commVarObj != null);
            }
        }

        public bool IsPositionRangeLimitMinSupported
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MinPositionRangeLimit);
                return (commVarObj != null);
            }
        }

        public bool IsProfileDecelerationSupported
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileDeceleration);
                return (commVarObj != null);
            }
        }

        public bool IsSoftwarePositionLimitMaxSupported
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MaxPositionLimit);
                return (commVarObj != null);
            }
        }

        public bool IsSoftwarePositionLimitMinSupported
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MinPositionLimit);
                return (commVarObj != null);
            }
        }

        /// <summary>
        /// Comes from the configured ProfileAcceleration ParameterValue, the same source as
        /// DefaultProfileAcceleration, so a successful parse gives both properties the same number.
        /// A failed parse is forced to 0.
        /// </summary>
        public int MaxProfileAcceleration
        {
            get
            {
                int result = 0;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileAcceleration);
                if (commVarObj != null)
                {
                    string paramValue = commVarObj.ParameterValue;
                    if (!DictionaryEntryConverter.TryParseInt32(paramValue, out result))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat(
                                "IDString: {0} MaxProfileAcceleration error in parsing value.",
                                DeviceIdString);
                        }
                        result = 0;
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Same as MaxProfileAcceleration, for the ProfileDeceleration object's configured text.
        /// </summary>
        public int MaxProfileDeceleration
        {
            get
            {
                int result = 0;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileDeceleration);
                if (commVarObj != null)
                {
                    string paramValue = commVarObj.ParameterValue;
                    if (!DictionaryEntryConverter.TryParseInt32(paramValue, out result))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat(
                                "IDString: {0} MaxProfileDeceleration error in parsing value.",
                                DeviceIdString);
                        }
                        result = 0;
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Same as MaxProfileAcceleration, for the ProfileVelocity object's configured text.
        /// </summary>
        public int MaxProfileVelocity
        {
            get
            {
                int result = 0;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileVelocity);
                if (commVarObj != null)
                {
                    string paramValue = commVarObj.ParameterValue;
                    if (!DictionaryEntryConverter.TryParseInt32(paramValue, out result))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat(
                                "IDString: {0} MaxProfileVelocity error in parsing value.",
                                DeviceIdString);
                        }
                        result = 0;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Fixed lower bounds of 0 for acceleration, deceleration and velocity; the drive and its
        /// configuration are not consulted.
        /// </summary>
        public int MinProfileAcceleration
        {
            get
            {
                return 0;
            }
        }
        public int MinProfileDeceleration
        {
            get
            {
                return 0;
            }
        }
        public int MinProfileVelocity
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Cast from a signed byte, so a display value with no named enum member passes through as
        /// a raw number. A change found by a direct read goes through OnModeOfOperationChanged.
        /// IsHomed, IsHoming and IsMoving all read the mode through this getter.
        /// </summary>
        public ModesOfOperation ModesOfOperationDisplay
        {
            get
            {
                ModesOfOperation result = currentModeOfOperation;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ModesOfOperationDisplay);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }

                if (minimalPdoProcessing || !commVarObj.IsTransmitPdoMapped)
                {
                    ModesOfOperation val =
                        (ModesOfOperation)GetDeviceDictionarySByte(commVarObj.Name);
                    if (val != currentModeOfOperation)
                    {
                        OnModeOfOperationChanged(new ModeOfOperationChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("ModeOfOperationDisplay: " + result);
                }
                return result;
            }
        }
        /// <summary>
        /// Read and written by object name as a 16-bit signed value; both directions throw when the
        /// drive lacks the object.
        /// </summary>
        public Int16 MotionProfileType
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MotionProfileType);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                return GetDeviceDictionaryInt16(commVarObj.Name);
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MotionProfileType);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                SetDeviceDictionaryValue(commVarObj.Name, value);
            }
        }
        /// <summary>
        /// Held as UInt16 but returned as Int16, so values of 0x8000 and above come back negative;
        /// for example, 0xFFFF returns -1. Throws NotSupportedException when the drive lacks the
        /// object.
        /// </summary>
        public Int16 NextTrajectorySegmentId
        {
            get
            {
                UInt16 result = currentNextTrajectorySegmentId;

                CommunicationVarObject commVarObj =
                    GetAxisVarObject(Registers.NextTrajectorySegmentId);

                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }

                if (minimalPdoProcessing || !commVarObj.IsTransmitPdoMapped)
                {
                    UInt16 val = GetDeviceDictionaryUInt16(commVarObj.Name);
                    if (val != currentNextTrajectorySegmentId)
                    {
                        OnNextTrajectorySegmentIdChanged(new NextTrajectorySegmentIdChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("NextTrajectorySegmentId: " + result);
                }
                return (Int16)result;
            }
        }
        /// <summary>
        /// Returns the position demand value, not the actual position. The cache starts at
        /// int.MaxValue, so the first direct read of any other value raises
        /// PositionDemandValueChanged, which is delivered on a thread-pool thread.
        /// </summary>
        public int Position
        {
            get
            {
                int result = currentPositionDemandValue;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.PositionDemandValue);
                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }

                if (minimalPdoProcessing || !commVarObj.IsTransmitPdoMapped)
                {
                    int val = GetDeviceDictionaryInt32(commVarObj.Name);
                    if (currentPositionDemandValue != val)
                    {
                        OnPositionDemandValueChanged(new PositionDemandValueChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(numberFormatInfo, "PositionDemandValue: 0x{0:X}", result);
                }
                return result;
            }
        }
        /// <summary>
        /// Reads the following-error actual value. It ignores minimalPdoProcessing, because this
        /// object is PDO-wired in both modes when IsInitialized is false. The cache starts at
        /// int.MaxValue.
        /// </summary>
        public int PositionError
        {
            get
            {
                int result = currentPositionErrorValue;
                CommunicationVarObject commVarObj =
                    GetAxisVarObject(Registers.FollowingErrorActualValue);

                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }

                if (!commVarObj.IsTransmitPdoMapped)
                {
                    int val = GetDeviceDictionaryInt32(commVarObj.Name);
                    if (currentPositionErrorValue != val)
                    {
                        OnPositionErrorValueChanged(new PositionErrorValueChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("PositionErrorValue: " + result.ToString("X", numberFormatInfo));
                }
                return result;
            }
        }

        /// <summary>
        /// Returns int.MaxValue when the object is absent, so callers see an unbounded upper range;
        /// the Min counterpart uses int.MinValue. Writing without the object throws
        /// NotSupportedException.
        /// </summary>
        public int PositionRangeLimitMax
        {
            get
            {
                int result = int.MaxValue;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MaxPositionRangeLimit);
                if (commVarObj != null)
                {
                    result = GetDeviceDictionaryInt32(commVarObj.Name);
                }

                return result;
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MaxPositionRangeLimit);
                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }

                SetDeviceDictionaryValue(commVarObj.Name, value);
            }
        }

        public int PositionRangeLimitMin
        {
            get
            {
                int result = int.MinValue;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MinPositionRangeLimit);
                if (commVarObj != null)
                {
                    result = GetDeviceDictionaryInt32(commVarObj.Name);
                }

                return result;
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MinPositionRangeLimit);
                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }

                SetDeviceDictionaryValue(commVarObj.Name, value);
            }
        }
        /// <summary>
        /// Reads four raw bytes and decodes them with BitConverter.ToInt32, which uses host byte
        /// order. Returns int.MaxValue when the object is absent. There is no setter.
        /// </summary>
        public int PositionWindow
        {
            get
            {
                int result = int.MaxValue;
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.PositionWindow);
                if (commVarObj != null)
                {
                    byte[] regValue = GetDeviceDictionaryByteArray(commVarObj, 4);
                    result = BitConverter.ToInt32(regValue, 0);
                }
                return result;
            }
        }
        /// <summary>
        /// Live value read from the drive, unlike the Default and Max properties, which parse the
        /// configured text.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 ProfileAcceleration
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileAcceleration);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                return GetDeviceDictionaryUInt32(commVarObj.Name);
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileAcceleration);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                SetDeviceDictionaryValue(commVarObj.Name, value);
            }
        }
        /// <summary>
        /// The getter falls back to the ProfileAcceleration object when the drive has no
        /// deceleration object. The setter does not fall back and throws NotSupportedException.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 ProfileDeceleration
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileDeceleration);
                if (commVarObj == null)
                {
                    commVarObj = GetAxisVarObject(Registers.ProfileAcceleration);
                }
                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }
                return GetDeviceDictionaryUInt32(commVarObj.Name);
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileDeceleration);
                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }
                SetDeviceDictionaryValue(commVarObj.Name, value);
            }
        }
        /// <summary>
        /// Written as four bytes from BitConverter through the object overload, whereas
        /// ProfileAcceleration is written by name.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 ProfileVelocity
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileVelocity);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                return GetDeviceDictionaryUInt32(commVarObj.Name);
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ProfileVelocity);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }
                SetDeviceDictionaryValue(commVarObj, BitConverter.GetBytes(value));
            }
        }

        /// <summary>
        /// An absent object reads as int.MaxValue here and as int.MinValue for the Min counterpart.
        /// Writes throw without the object: Max throws the mode exception, Min throws
        /// NotSupportedException.
        /// </summary>
        public int SoftwarePositionLimitMax
        {
            get
            {
                int result = int.MaxValue;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MaxPositionLimit);
                if (commVarObj != null)
                {
                    result = GetDeviceDictionaryInt32(commVarObj.Name);
                }

                return result;
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MaxPositionLimit);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }

                SetDeviceDictionaryValue(commVarObj.Name, value);
            }
        }

        public int SoftwarePositionLimitMin
        {
            get
            {
                int result = int.MinValue;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MinPositionLimit);
                if (commVarObj != null)
                {
                    result = GetDeviceDictionaryInt32(commVarObj.Name);
                }

                return result;
            }
            set
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.MinPositionLimit);
                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }

                SetDeviceDictionaryValue(commVarObj.Name, value);
            }
        }

        /// <summary>
        /// Returns only the cached state, which starts at UInt16.MaxValue and changes through
        /// OnStateChanged. It never reads the drive itself.
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 State
        {
            get { return currentState; }
        }

        /// <summary>
        /// When read directly and different from the cache, it raises OnStateChanged before
        /// OnStatuswordChanged, the same order as OnReceiveStatusword, so State is already updated
        /// when the asynchronous StatuswordChanged handlers run. The cache starts at 0, so a first
        /// read of 0 raises nothing.
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 Statusword
        {
            get
            {
                UInt16 result = currentStatusword;

                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.StatusWord);
                if (commVarObj == null)
                {
                    throw new ModeOfOperationNotSupportedException();
                }

                if (minimalPdoProcessing || !commVarObj.IsTransmitPdoMapped)
                {
                    UInt16 val = GetDeviceDictionaryUInt16(commVarObj.Name);
                    if (val != currentStatusword)
                    {
                        OnStateChanged(new StateChangedEventArgs(DeviceState.GetDeviceState(val)));
                        OnStatuswordChanged(new StatuswordChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("Statusword: " + result.ToString("X", numberFormatInfo));
                }
                return result;
            }
        }

        /// <summary>
        /// Without an object it assumes homing, profile position, profile velocity, torque and
        /// velocity. With an object, empty configured text means the drive is read. Otherwise the
        /// text is parsed, and only an unparsable value falls back to reading the drive, so a
        /// configured value takes precedence over the drive's.
        /// </summary>
        [CLSCompliant(false)]
        public SupportedDriveModes SupportedDriveModes
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.SupportedDriveModes);
                if(commVarObj == null)
                {
                    commVarObj = GetAxisVarObject(Registers.SupportedDriveModes,
                                                  Dictionary.CommunicationVarObjects);
                }

                SupportedDriveModes result = SupportedDriveModes.Homing
                                             | SupportedDriveModes.ProfilePosition
                                             | SupportedDriveModes.ProfileVelocity
                                             | SupportedDriveModes.Torque
                                             | SupportedDriveModes.Velocity
                    ;
                if (commVarObj != null)
                {
                    if (string.IsNullOrEmpty(commVarObj.ParameterValue))
                    {
                        result = (SupportedDriveModes)GetDeviceDictionaryUInt32(commVarObj);
                    }
                    else
                    {
                        UInt32 i;
                        if(!DictionaryEntryConverter.TryParseUInt32(commVarObj.ParameterValue, out i))
                        {
                            i = GetDeviceDictionaryUInt32(commVarObj);
                        }

                        result = (SupportedDriveModes)i;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// True when the drive has object 0x2352; without it, the ExtendedHomingMethod getter
        /// returns 0 and its setter throws.
        /// </summary>
        public bool SupportsExtendedHomingMethod
        {
            get
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ExtendedHomingMethod);
                return (commVarObj != null);
            }
        }

        /// <summary>
        /// Returns its UInt16 as Int16 the same way as NextTrajectorySegmentId, so counts above
        /// 32767 come back negative.
        /// </summary>
        public Int16 TrajectoryBufferFreeCount
        {
            get
            {
                UInt16 result = currentTrajectoryBufferFreeCount;

                CommunicationVarObject commVarObj =
                    GetAxisVarObject(Registers.TrajectoryBufferFreeCount);

                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }

                if (minimalPdoProcessing || !commVarObj.IsTransmitPdoMapped)
                {
                    UInt16 val = GetDeviceDictionaryUInt16(commVarObj.Name);
                    if (val != currentTrajectoryBufferFreeCount)
                    {
                        OnTrajectoryBufferFreeCountChanged(new TrajectoryBufferFreeCountChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("TrajectoryBufferFreeCount: " + result);
                }
                return (Int16)result;
            }
        }

        /// <summary>
        /// Wraps the 32-bit object in TrajectoryBufferStatus and compares with !=, so change
        /// detection depends on that type's equality operator.
        /// </summary>
        public TrajectoryBufferStatus TrajectoryBufferStatus
        {
            get
            {
                TrajectoryBufferStatus result = currentTrajectoryBufferStatus;

                CommunicationVarObject commVarObj =
                    GetAxisVarObject(Registers.TrajectoryBufferStatus);

                if (commVarObj == null)
                {
                    throw new NotSupportedException();
                }

                if (minimalPdoProcessing || !commVarObj.IsTransmitPdoMapped)
                {
                    TrajectoryBufferStatus val =
                        new TrajectoryBufferStatus(GetDeviceDictionaryUInt32(commVarObj.Name));
                    if (val != currentTrajectoryBufferStatus)
                    {
                        OnTrajectoryBufferStatusChanged(new TrajectoryBufferStatusChangedEventArgs(val));
                    }
                    result = val;
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("TrajectoryBufferStatus: " + result);
                }
                return result;
            }
        }

        /// <summary>
        /// Builds an eight-byte PVT command with 0x82 in byte 0 and the selected flags in the low
        /// three bits of byte 1. All three flags give byte 1 = 0x07; bufferUnderflow alone gives
        /// 0x04. The remaining bytes stay 0.
        /// </summary>
        public void ClearPvtErrors(bool segmentSequenceError, bool bufferOverflow, bool bufferUnderflow)
        {
            byte[] command = new byte[8];

            // Bit [7:4] command
            command[0] = 0x82;

            // Byte 1 bits 0:2 status bits
            if (segmentSequenceError)
            {
                command[1] |= 1;
            }
            if (bufferOverflow)
            {
                command[1] |= 1 << 1;
            }
            if (bufferUnderflow)
            {
                command[1] |= 1 << 2;
            }

            SendPvtCommand(command);
        }

        /// <summary>
        /// Read-modify-write of the controlword. It reads the value from the cache or the drive, as
        /// the Controlword getter decides, sets bit 8 (0x100) and writes it back. For example,
        /// 0x000F becomes 0x010F, with the other bits kept.
        /// </summary>
        public void Halt()
        {
            //DSP 402 spec
            UInt16 currentControlWord = Controlword;
            UInt16 newControlWord = (UInt16)(currentControlWord | 0x100);
            SetControlword(newControlWord);
        }
        /// <summary>
        /// Meaningful only after VerifyDeviceConfiguration has filled the list; before that every
        /// mode reports false.
        /// </summary>
        public bool IsModeOfOperationSupported(ModesOfOperation mode)
        {
            return supportedModesOfOperation.Contains(mode);
        }

        /// <summary>
        /// Command 0x81 goes in byte 0 and the segment count in byte 1. A count of 3 gives 81 03 00
        /// 00 00 00 00 00.
        /// </summary>
        public void PopPvtSegments(byte count)
        {
            byte[] command = new byte[8];

            // Bit [7:4] command
            command[0] = 0x81;

            // Byte 1 sequence count
            command[1] = count;

            SendPvtCommand(command);
        }
        /// <summary>
        /// Reads the 16-bit output-pin object at index 0x2194 and widens it to UInt32, so the upper
        /// 16 bits are always 0.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 ReadCopleyDigitalOutputs()
        {
            CommunicationVarObject commVarObj =
                GetAxisVarObject(Registers.OutputPinLevelControl);

            if (commVarObj == null)
            {
                throw new ModeOfOperationNotSupportedException();
            }

            UInt32 result = GetDeviceDictionaryUInt16(commVarObj);

            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " ReadCopleyDigitalOutputs: " + result.ToString("x"));
            }

            return result;
        }
        /// <summary>
        /// Reads the physical-outputs subindex of 0x60FE as 16 bits and widens it, so bits above 15
        /// are always 0.
        /// </summary>
        [CLSCompliant(false)]
        public uint ReadDigitalOutputs()
        {
            CommunicationVarObject commVarObj =
                GetAxisVarObject(Registers.DigitalOutputs_PhysicalOutputs);

            if (commVarObj == null)
            {
                throw new ModeOfOperationNotSupportedException();
            }

            UInt32 result = GetDeviceDictionaryUInt16(commVarObj);

            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " ReadDigitalOutputs: " + result.ToString("x"));
            }

            return result;
        }

        /// <summary>
        /// Must be called before initialization, because InitializeTransmitPDOProccessing reads
        /// minimalPdoProcessing when it builds the handlers; afterwards the method throws
        /// InvalidOperationException. With full processing, the control, status, mode and
        /// trajectory objects are PDO-wired, and their getters use cached values when mapped.
        /// </summary>
        public void RequireFullPdoProcessing()
        {
            if(IsInitialized)
            {
                throw new InvalidOperationException(
                    "This method must be called before the DS402 device has been initialized");
            }
            minimalPdoProcessing = false;
        }

        /// <summary>
        /// Logs the bytes as comma-separated decimals, such as 130, 7, 0, 0, 0, 0, 0, 0 for
        /// ClearPvtErrors with all flags set. It then writes the array unchanged to the PVT segment
        /// object. The null check covers only the logging loop.
        /// </summary>
        public void SendPvtCommand(byte[] command)
        {
            if (log.IsDebugEnabled)
            {
                StringBuilder returnString = new StringBuilder();
                for (int i = 0; (command != null) && (i < command.Length); ++i)
                {
                    if (!string.IsNullOrEmpty(returnString.ToString()))
                    {
                        returnString.Append(", ");
                    }
                    returnString.Append(command[i].ToString());
                }
                log.Debug("IDString: " + DeviceIdString + " SendPvtCommand: " + returnString);
            }

            CommunicationVarObject commVarObj = GetAxisVarObject(Registers.PvtSegmentCommand);
            if (commVarObj == null)
            {
                throw new NotSupportedException();
            }

            SetDeviceDictionaryValue(commVarObj, command);
        }

        /// <summary>
        /// Keeps only the low three bits of segmentId and sets 0x20 in byte 0, so segment 13 gives
        /// 0x25. Bytes 2 to 5 take all four bytes of position in host order from BitConverter;
        /// bytes 1, 6 and 7 stay 0.
        /// </summary>
        public void SendPvtCommand(Int16 segmentId, Int32 position)
        {
            byte[] command = new byte[8];

            // Set command bit [7:4]
            // Bit 3 is reserved for high velocity range
            // Bit [2:0] Segment ID
            command[0] = (byte)((segmentId & 7) | 0x20);

            byte[] positionBytes = BitConverter.GetBytes(position);
            command[2] = positionBytes[0];
            command[3] = positionBytes[1];
            command[4] = positionBytes[2];
            command[5] = positionBytes[3];

            SendPvtCommand(command);
        }
        /// <summary>
        /// Uses the low velocity range.
        /// </summary>
        public void SendPvtCommand(Int16 segmentId, Int32 position, Int32 velocity, byte time, bool absolute)
        {
            SendPvtCommand(segmentId, position, velocity, time, absolute, false);
        }
        /// <summary>
        /// Byte 0 combines segmentId &amp; 7, 0x10 for relative moves and 0x08 for the high
        /// velocity range, so segment 3, relative, high range gives 0x1B. Byte 1 is the time. Bytes
        /// 2 to 4 and 5 to 7 take only the low three bytes of position and velocity: 0x00123456 is
        /// sent as 56 34 12, and any fourth byte is dropped.
        /// </summary>
        public void SendPvtCommand(Int16 segmentId, Int32 position, Int32 velocity, byte time, bool absolute, bool highVelocityRange)
        {
            byte[] command = new byte[8];

            // Bit [7:4] command
            // Bit 3 Profile Velocity range (1= high 0 = low)
            // Bit [2:0] Segment ID
            command[0] = (byte)((segmentId & 7) | ((absolute) ? 0x00 : 0x10) | (highVelocityRange ? 0x8 : 0x0));

            // Byte 1 time
            command[1] = time;

            // Bytes [2:4] position
            byte[] positionBytes = BitConverter.GetBytes(position);
            command[2] = positionBytes[0];
            command[3] = positionBytes[1];
            command[4] = positionBytes[2];

            // Bytes [5:7] profile velocity
            positionBytes = BitConverter.GetBytes(velocity);
            command[5] = positionBytes[0];
            command[6] = positionBytes[1];
            command[7] = positionBytes[2];

            SendPvtCommand(command);
        }
        /// <summary>
        /// Writes the two bytes, then updates the cache through OnControlwordChanged at once. Halt
        /// and the Controlword getter therefore see the new value even when no PDO echoes it.
        /// ControlwordChanged fires synchronously on the caller's thread.
        /// </summary>
        [CLSCompliant(false)]
        public void SetControlword(UInt16 value)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat(numberFormatInfo, "IDString: {0} SetControlWord - current: 0x{1:X} new: 0x{2:X}", DeviceIdString, currentControlword, value);
            }

            CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ControlWord);
            if (commVarObj == null)
            {
                throw new ModeOfOperationNotSupportedException();
            }

            SetDeviceDictionaryValue(commVarObj, BitConverter.GetBytes(value));
            OnControlwordChanged(new ControlwordChangedEventArgs(value));
        }
        /// <summary>
        /// Checks the mode against the verified list first, so an unsupported mode throws with the
        /// mode named. The write is a single byte cast from the enum. The display cache is left
        /// untouched; ModesOfOperationDisplay reflects the change only once the drive reports it.
        /// </summary>
        public void SetModeOfOperation(ModesOfOperation mode)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " SetModeOfOperation: " + mode);
            }

            if (!IsModeOfOperationSupported(mode))
            {
                throw new ModeOfOperationNotSupportedException(mode);
            }

            CommunicationVarObject commVarObj = GetAxisVarObject(Registers.ModesOfOperation);
            if (commVarObj == null)
            {
                throw new ModeOfOperationNotSupportedException();
            }

            SetDeviceDictionaryValue(commVarObj, new[] { (byte)mode });
        }
        /// <summary>
        /// Writes four bytes from BitConverter. This method makes no check against the software or
        /// range limits.
        /// </summary>
        public void SetTargetPosition(Int32 position)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " SetTargetPosition: " + position.ToString(numberFormatInfo));
            }

            CommunicationVarObject commVarObj = GetAxisVarObject(Registers.TargetPosition);
            if (commVarObj == null)
            {
                throw new ModeOfOperationNotSupportedException();
            }

            SetDeviceDictionaryValue(commVarObj, BitConverter.GetBytes(position));
        }
        /// <summary>
        /// Writes four bytes from BitConverter. Throws ModeOfOperationNotSupportedException when
        /// the drive lacks the target velocity object.
        /// </summary>
        public void SetTargetVelocity(int velocity)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " SetTargetVelocity: " + velocity.ToString(numberFormatInfo));
            }

            CommunicationVarObject commVarObj = GetAxisVarObject(Registers.TargetVelocity);
            if (commVarObj == null)
            {
                throw new ModeOfOperationNotSupportedException();
            }

            SetDeviceDictionaryValue(commVarObj, BitConverter.GetBytes(velocity));
        }
        /// <summary>
        /// Eight-byte command with 0x80 in byte 0 and every other byte 0.
        /// </summary>
        public void StopPvt()
        {
            byte[] command = new byte[8];

            // Bit [7:4] command
            command[0] = 0x80;
    
            SendPvtCommand(command);
        }
        /// <summary>
        /// Truncates to 16 bits before writing, so 0x12345 is sent as 0x2345.
        /// </summary>
        [CLSCompliant(false)]
        public void WriteCopleyDigitalOutputs(uint outputs)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " WriteCopleyDigitalOutputs: " + outputs.ToString("x"));
            }

            CommunicationVarObject commVarObj = GetAxisVarObject(Registers.OutputPinLevelControl);
            if (commVarObj == null)
            {
                throw new ModeOfOperationNotSupportedException();
            }
            SetDeviceDictionaryValue(commVarObj, BitConverter.GetBytes((UInt16) outputs));
        }
        /// <summary>
        /// Writes only the physical-outputs subindex, truncated to 16 bits; the bit-mask subindex
        /// is not written.
        /// </summary>
        [CLSCompliant(false)]
        public void WriteDigitalOutputs(uint outputs)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " WriteDigitalOutputs: " + outputs.ToString("x"));
            }

            CommunicationVarObject commVarObj =
                GetAxisVarObject(Registers.DigitalOutputs_PhysicalOutputs);

            if (commVarObj == null)
            {
                throw new ModeOfOperationNotSupportedException();
            }
            SetDeviceDictionaryValue(commVarObj, BitConverter.GetBytes((UInt16)outputs));
        }
        #endregion

        /// <summary>
        /// Updates the cache on the calling thread, then hands event delivery to the thread pool.
        /// Subscribers may therefore run after later values have already been cached, and the
        /// thread pool does not guarantee their order.
        /// </summary>
        protected void OnPositionDemandValueChanged(PositionDemandValueChangedEventArgs e)
        {
            if (currentPositionDemandValue != e.PositionDemandValue)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(numberFormatInfo, "IDString: {0} OnPositionDemandValueChanged old: 0x{1:X} new: 0x{2:X}",
                       DeviceIdString, currentPositionDemandValue, e.PositionDemandValue);
                }

                currentPositionDemandValue = e.PositionDemandValue;
                // If the firing of the event may stall the PDO processing then we must
                // fire the event asynchronously
                ThreadPool.QueueUserWorkItem(FirePositionDemandValueChanged, e);
            }
        }

        /// <summary>
        /// Virtual. An override must still update currentStatusword, because the Statusword getter
        /// compares against it. Event delivery goes to the thread pool, as for the position demand
        /// value.
        /// </summary>
        protected virtual void OnStatuswordChanged(StatuswordChangedEventArgs e)
        {
            if (currentStatusword != e.Statusword)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(numberFormatInfo, "IDString: {0} OnStatuswordChanged old: 0x{1:X} new: 0x{2:X}",
                       DeviceIdString, currentStatusword, e.Statusword);
                }

                currentStatusword = e.Statusword;
                // If the firing of the event may stall the PDO processing then we must
                // fire the event asynchronously
                ThreadPool.QueueUserWorkItem(FireStatusWordChanged, e);
            }
        }

        /// <summary>
        /// Eager resolution for SetCommunicationVarObjects. Only Required registers are looked up.
        /// A missing object leaves the null placeholder, so later lazy lookups retry.
        /// </summary>
        private void AddAxisVarObject(Registers register, ReadOnlyCommunicationVarObjectCollection collection)
        {
            CanIndex index = baseIndices[register];

            if (index.Required)
            {
                CommunicationVarObject commVarObj = GetAxisVarObject(register, collection);
                if (commVarObj != null)
                {
                    commObjects[register] = commVarObj;
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Device 0x{0:x} Register {1} added", NodeId, register);
                    }
                }
            }
        }
        /// <summary>
        /// Lazy cache: a null entry triggers a fresh search of the dictionary, and a found object
        /// is stored for next time. A missing object is never cached, so each call for an absent
        /// register searches again and returns null. Callers turn that null into an exception or a
        /// default.
        /// </summary>
        private CommunicationVarObject GetAxisVarObject(Registers register)
        {
            CommunicationVarObject commVarObj = commObjects[register];

            if (commVarObj == null)
            {
                commVarObj = GetAxisVarObject(register, Dictionary.CommunicationVarObjects);

                if (commVarObj != null)
                {
                    commObjects[register] = commVarObj;

                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Device 0x{0:x} Register {1} added", NodeId, register);
                    }
                }
            }

            return commVarObj;

        }
        /// <summary>
        /// Adds the module offset only to profile indices at or above 0x6000. For module 1, 0x6041
        /// is looked up at 0x6841, while 0x2010 stays 0x2010. The subindex is passed unchanged.
        /// </summary>
        private CommunicationVarObject GetAxisVarObject(Registers register,
            ReadOnlyCommunicationVarObjectCollection collection)
        {
            CanIndex index = baseIndices[register];
            int mappedIndex = index.Index;

            if (mappedIndex >= 0x6000)
            {
                mappedIndex += Math.Max(0, MultipleDeviceProfileModuleNumber) * 0x800; 
            }

            return collection.GetCommunicationObjectByIndex(
                mappedIndex,
                index.SubIndex);
        }
        /// <summary>
        /// With these starting values, the first observed State and the first value of each Int32
        /// cache count as changes unless they equal the maximum. Statusword, controlword, counters
        /// and inputs start at 0, so a first 0 raises no event. commObjects gets a null slot for
        /// every register.
        /// </summary>
        private void InitializeMemberVariables()
        {
            numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
            currentState = UInt16.MaxValue;
            currentModeOfOperation = ModesOfOperation.Unknown;
            currentStatusword = 0;
            currentControlword = 0;
            currentErrorRegister = 0;
            currentManufacturerStatusRegister = 0;
            currentPositionDemandValue = int.MaxValue;
            currentPositionErrorValue = int.MaxValue;
            currentVelocityDemandValue = int.MaxValue;
            currentTrajectoryBufferFreeCount = 0;
            currentTrajectoryBufferStatus = new TrajectoryBufferStatus(0);
            currentNextTrajectorySegmentId = 0;
            digitalInputs = 0;
            commObjects = new Dictionary<Registers, CommunicationVarObject>();
            foreach (Registers register in Enum.GetValues(typeof(Registers)))
            {
                commObjects.Add(register, null);
            }
            supportedModesOfOperation = new List<ModesOfOperation>();
            verifyConfigurationRegister = new Ellalin.Metrology.Can.CanIndex(0, 0, false, string.Empty);
            minimalPdoProcessing = true;
            registerCobIds = new List<UInt32>();
        }

        /// <summary>
        /// Rebuilds the handler list. For each enabled transmit map and each mapped variable, the
        /// first matching object in the if-chain picks the handler, so a variable gets at most one.
        /// Error, digital-input, manufacturer-status and following-error objects are wired only
        /// while IsInitialized is false. Control, status, mode, trajectory and demand objects are
        /// wired only with full processing. Each map that gives a handler has its COB-ID recorded
        /// once.
        /// </summary>
        private void InitializeTransmitPDOProccessing()
        {
            PdoDataProcessor pdoDataProc = null;

            InnerTransmitPdoDataProcessors.Clear();

            CommunicationVarObject errorRegister = null;
            CommunicationVarObject manStatusReg = null;
            CommunicationVarObject digitalInputsObj = null;
            CommunicationVarObject followingErrorObj = null;

            if (!IsInitialized)
            {
                digitalInputsObj = GetAxisVarObject(Registers.DigitalInputs);
                errorRegister = GetAxisVarObject(Registers.Error);
                manStatusReg = GetAxisVarObject(Registers.ManufacturerStatus);
                followingErrorObj = GetAxisVarObject(Registers.FollowingErrorActualValue);
            }

            CommunicationVarObject controlwordObj = null;
            CommunicationVarObject modeOfOperationDisplayObj = null;
            CommunicationVarObject nextTrajectorySegmentIdObj = null;
            CommunicationVarObject positionDemandValueObj = null;
            CommunicationVarObject trajectoryBufferFreeCountObj = null;
            CommunicationVarObject trajectoryBufferStatusObj = null;
            CommunicationVarObject velocityDemandValueObj = null;
            CommunicationVarObject statusWordObj = null;

            if (!minimalPdoProcessing)
            {
                controlwordObj = GetAxisVarObject(Registers.ControlWord);
                modeOfOperationDisplayObj = GetAxisVarObject(Registers.ModesOfOperationDisplay);
                nextTrajectorySegmentIdObj = GetAxisVarObject(Registers.NextTrajectorySegmentId);
                positionDemandValueObj = GetAxisVarObject(Registers.PositionDemandValue);
                trajectoryBufferFreeCountObj = GetAxisVarObject(Registers.TrajectoryBufferFreeCount);
                trajectoryBufferStatusObj = GetAxisVarObject(Registers.TrajectoryBufferStatus);
                statusWordObj = GetAxisVarObject(Registers.StatusWord);
                velocityDemandValueObj = GetAxisVarObject(Registers.VelocityDemandValue);
            }
            // Only enabled maps are scanned. Matching is by Name, except for the error register,
            // which is compared with the mapped object's ParameterName.
            foreach (PdoMap map in Dictionary.TransmitPdoMaps)
            {
                if (map.IsEnabled == true)
                {
                    PdoVarObjectCollection varObjects = map.PdoVarObjects;
                    foreach (PdoVarObject pdoVarObj in varObjects)
                    {
                        if ((controlwordObj != null) && (controlwordObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveControlword);
                        }
                        else if ((errorRegister != null) && (errorRegister.Name == pdoVarObj.MappedObject.ParameterName))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveErrorRegister);
                        }
                        else if ((digitalInputsObj != null) && (digitalInputsObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveDigitalInputValue);
                        }
                        else if ((manStatusReg != null) && (manStatusReg.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveManufacturerStatusRegister);
                        }
                        else if ((modeOfOperationDisplayObj != null) && (modeOfOperationDisplayObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveModeOfOperationDisplay);
                        }
                        else if ((nextTrajectorySegmentIdObj != null) && (nextTrajectorySegmentIdObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveNextTrajectorySegmentIdValue);
                        }
                        else if ((positionDemandValueObj != null) && (positionDemandValueObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceivePositionDemandValue);
                        }
                        else if ((followingErrorObj != null) && (followingErrorObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceivePositionErrorValue);
                        }
                        else if ((trajectoryBufferFreeCountObj != null) && (trajectoryBufferFreeCountObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveTrajectoryBufferFreeCountValue);
                        }
                        else if ((trajectoryBufferStatusObj != null) && (trajectoryBufferStatusObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveTrajectoryBufferStatusValue);
                        }
                        else if ((statusWordObj != null) && (statusWordObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveStatusword);
                        }
                        else if ((velocityDemandValueObj != null) && (velocityDemandValueObj.Name == pdoVarObj.MappedObject.Name))
                        {
                            pdoDataProc = new PdoDataProcessor(pdoVarObj, OnReceiveVelocityDemandValue);
                        }

                        // Contains relies on PdoDataProcessor equality. pdoDataProc is reset after
                        // every variable, so an unmatched variable cannot re-add the previous
                        // handler.
                        if ((pdoDataProc != null) && !InnerTransmitPdoDataProcessors.Contains(pdoDataProc))
                        {
                            InnerTransmitPdoDataProcessors.Add(pdoDataProc);
                            if (!registerCobIds.Contains(map.CobId))
                            {
                                registerCobIds.Add(map.CobId);
                            }
                        }
                        pdoDataProc = null;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the processor signals before requesting PDOs, so the wait observes only data
        /// processed after the request. It waits with an argument of 1000 and only logs the result
        /// and elapsed time, so a timeout does not fail initialization.
        /// </summary>
        private void MakeDriveStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " MakeDriveStateCurrent");
            }

            HighResolutionTimer t = new HighResolutionTimer();
            t.Start();
            ClearAllDataProcessorSignals();
            RequestAllTransmitPDOs();
            bool pdoProcessStatus = WaitAllPdoDataProcessed(1000);

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("MakeDriveStateCurrent WaitAllPdoDataProcessed returned - {0}, waited for - {1} msec.",
                                pdoProcessStatus, t.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Common, and any value not listed, maps to Unknown.
        /// </summary>
        private static ModesOfOperation ModeToModesOfOperation(Mode mode)
        {
            ModesOfOperation result = ModesOfOperation.Unknown;
            switch (mode)
            {
                case Mode.Homing:
                    result = ModesOfOperation.HomingMode;
                    break;
                case Mode.InterpolatedPosition:
                    result = ModesOfOperation.InterpolatedPositionMode;
                    break;
                case Mode.ProfilePosition:
                    result = ModesOfOperation.ProfilePositionMode;
                    break;
                case Mode.ProfileVelocity:
                    result = ModesOfOperation.ProfileVelocityMode;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Each PDO handler extracts the mapped bytes and ignores a null result. It decodes the
        /// rest with BitConverter in host byte order and passes the value to the matching
        /// On...Changed method, which performs the change check.
        /// </summary>
        private void OnReceiveControlword(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " OnReceiveControlword");
            }
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                UInt16 value = BitConverter.ToUInt16(data, 0);
                OnControlwordChanged(new ControlwordChangedEventArgs(value));
            }
        }

        private void OnReceiveDigitalInputValue(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                UInt32 value = BitConverter.ToUInt32(data, 0);
                OnDigitalInputChanged(new DigitalInputChangedEventArgs(value));
            }
        }

        private void OnReceiveEmcyEvent(object sender, CanEmcyReceivedEventArgs e)
        {
            OnEmergencyMessage(e);
        }

        /// <summary>
        /// Only the first byte is used and cast to EmcyErrorRegister.
        /// </summary>
        private void OnReceiveErrorRegister(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " OnReceiveErrorRegister");
            }
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnErrorRegisterChanged(new ErrorRegisterChangedEventArgs((EmcyErrorRegister)data[0]));
            }
        }

        private void OnReceiveManufacturerStatusRegister(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("IDString: {0} OnReceiveManufacturerStatusRegister", DeviceIdString);
            }
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                UInt32 manStatReg = BitConverter.ToUInt32(data, 0);
                OnManufacturerStatusRegisterChanged(new ManufacturerStatusRegisterChangedEventArgs(manStatReg));
            }
        }

        /// <summary>
        /// The first byte is cast to ModesOfOperation, whereas the getter casts through SByte.
        /// </summary>
        private void OnReceiveModeOfOperationDisplay(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " OnReceiveModeOfOperationDisplay");
            }
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnModeOfOperationChanged(new ModeOfOperationChangedEventArgs((ModesOfOperation)data[0]));
            }
        }

        private void OnReceiveNextTrajectorySegmentIdValue(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                UInt16 value = BitConverter.ToUInt16(data, 0);
                OnNextTrajectorySegmentIdChanged(new NextTrajectorySegmentIdChangedEventArgs(value));
            }
        }
        private void OnReceivePositionDemandValue(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                Int32 value = BitConverter.ToInt32(data, 0);
                OnPositionDemandValueChanged(new PositionDemandValueChangedEventArgs(value));
            }
        }

        private void OnReceivePositionErrorValue(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                Int32 value = BitConverter.ToInt32(data, 0);
                OnPositionErrorValueChanged(new PositionErrorValueChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Raises the state before the statusword, the same order as in the Statusword getter.
        /// </summary>
        private void OnReceiveStatusword(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " OnReceiveStatusword");
            }
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                UInt16 value = BitConverter.ToUInt16(data, 0);
                OnStateChanged(new StateChangedEventArgs(DeviceState.GetDeviceState(value)));
                OnStatuswordChanged(new StatuswordChangedEventArgs(value));
            }
        }

        private void OnReceiveTrajectoryBufferFreeCountValue(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                UInt16 value = BitConverter.ToUInt16(data, 0);
                OnTrajectoryBufferFreeCountChanged(new TrajectoryBufferFreeCountChangedEventArgs(value));
            }
        }
        private void OnReceiveTrajectoryBufferStatusValue(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                UInt32 value = BitConverter.ToUInt32(data, 0);
                OnTrajectoryBufferStatusChanged(new TrajectoryBufferStatusChangedEventArgs(value));
            }
        }

        private void OnReceiveVelocityDemandValue(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                Int32 value = BitConverter.ToInt32(data, 0);
                OnVelocityDemandValueChanged(new VelocityDemandValueChangedEventArgs(value));
            }
        }
        /// <summary>
        /// In minimal mode it registers only the COB-IDs collected while building handlers,
        /// skipping 0. With full processing it registers every enabled transmit map numbered 1 to 8
        /// that has a non-zero COB-ID. Both paths pass a size of 0 to Pdo, whereas
        /// RequestAllTransmitPDOs passes the map size.
        /// </summary>
        private void RegisterTrasmitPdos()
        {
            if (minimalPdoProcessing)
            {
                foreach (UInt32 cobId in registerCobIds)
                {
                    if (cobId != 0)
                    {
                        RegisterPdoWithDataProcessorFramework(new Pdo(cobId, 0));
                    }
                }
            }
            else
            {
                PdoMap map;
                for (ushort i = 1; i <= 8; ++i)
                {
                    map = Dictionary.GetPdoMap(PdoType.Transmission, i);
                    if ((map != null) && map.IsEnabled && map.CobId != 0)
                    {
                        RegisterPdoWithDataProcessorFramework(new Pdo(map.CobId, 0));
                    }
                }
            }
        }


        /// <summary>
        /// Requests each enabled transmit map, with its size cast to byte. The responses are
        /// processed by the handlers wired in InitializeTransmitPDOProccessing.
        /// </summary>
        protected void RequestAllTransmitPDOs()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("IDString: " + DeviceIdString + " RequestAllTransmitPDOs");
            }
            foreach (PdoMap map in Dictionary.TransmitPdoMaps)
            {
                if (map.IsEnabled)
                {
                    Pdo pdo = new Pdo(map.CobId, (byte)map.SizeInBytes);
                    RequestPdo(pdo);                  
                }
            }
        }

        /// <summary>
        /// Eagerly resolves Common registers and those whose mode is already in
        /// supportedModesOfOperation. Registers of modes added later are resolved lazily on first
        /// use.
        /// </summary>
        private void SetCommunicationVarObjects()
        {
            ReadOnlyCommunicationVarObjectCollection commVarObjs =
                Dictionary.CommunicationVarObjects;
            foreach (Registers register in Enum.GetValues(typeof(Registers)))
            {
                CanIndex index = baseIndices[register];
                ModesOfOperation mode = ModeToModesOfOperation(index.Mode);
                if (index.Mode == Mode.Common || supportedModesOfOperation.Contains(mode))
                {
                    AddAxisVarObject(register, commVarObjs);
                }
            }
        }

        #region Events
        public event EventHandler<ControlwordChangedEventArgs> ControlwordChanged;
        /// <summary>
        /// Virtual. An override that skips this base logic leaves currentControlword stale, which
        /// affects change detection for SetControlword and the getter. Raised synchronously, unlike
        /// statusword and position demand.
        /// </summary>
        protected virtual void OnControlwordChanged(ControlwordChangedEventArgs e)
        {
            if (currentControlword != e.Controlword)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("IDString: " + DeviceIdString + " OnControlwordChanged old: " +
                        currentControlword.ToString("X", numberFormatInfo) + " new: " + e.Controlword.ToString("X", numberFormatInfo));
                }

                currentControlword = e.Controlword;
                if (ControlwordChanged != null)
                {
                    ControlwordChanged(this, e);
                }
            }
        }

        public event EventHandler<DigitalInputChangedEventArgs> DigitalInputChanged;
        /// <summary>
        /// Updates the cache before raising, so a handler that reads DigitalInputs while the object
        /// is mapped sees the new value.
        /// </summary>
        protected void OnDigitalInputChanged(DigitalInputChangedEventArgs e)
        {
            if (digitalInputs != e.DigitalInput)
            {
                digitalInputs = e.DigitalInput;
                if (DigitalInputChanged != null)
                {
                    DigitalInputChanged(this, e);
                }
            }
        }

        public event EventHandler<CanEmcyReceivedEventArgs> EmergencyMessage;
        /// <summary>
        /// Forwards every emergency message without filtering or caching.
        /// </summary>
        protected void OnEmergencyMessage(CanEmcyReceivedEventArgs e)
        {
            if (EmergencyMessage != null)
            {
                EmergencyMessage(this, e);
            }
        }

        public event EventHandler<ErrorRegisterChangedEventArgs> ErrorRegisterChanged;
        /// <summary>
        /// Raises ErrorRegisterChanged only when the single-byte error register differs from the
        /// cache, which starts at 0.
        /// </summary>
        protected void OnErrorRegisterChanged(ErrorRegisterChangedEventArgs e)
        {
            if (currentErrorRegister != e.ErrorRegister)
            {
                currentErrorRegister = e.ErrorRegister;
                if (ErrorRegisterChanged != null)
                {
                    ErrorRegisterChanged(this, e);
                }
            }
        }

        public event EventHandler<ManufacturerStatusRegisterChangedEventArgs> ManufacturerStatusRegisterChanged;
        /// <summary>
        /// Shared by the PDO handler and the direct read in ManufacturerStatusRegister, so both
        /// paths raise the event only on a real change.
        /// </summary>
        protected void OnManufacturerStatusRegisterChanged(ManufacturerStatusRegisterChangedEventArgs e)
        {
            if (currentManufacturerStatusRegister != e.StatusRegister)
            {
                currentManufacturerStatusRegister = e.StatusRegister;
                if (ManufacturerStatusRegisterChanged != null)
                {
                    ManufacturerStatusRegisterChanged(this, e);
                }
            }
        }

        public event EventHandler<ModeOfOperationChangedEventArgs> ModeOfOperationChanged;
        /// <summary>
        /// Virtual. The cache it updates is what ModesOfOperationDisplay returns when the object is
        /// PDO-mapped, so an override must keep that update.
        /// </summary>
        protected virtual void OnModeOfOperationChanged(ModeOfOperationChangedEventArgs e)
        {
            if (currentModeOfOperation != e.Mode)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("IDString: {0} OnModeOfOperationChanged - current: {1} new: {2}",
                        DeviceIdString, currentModeOfOperation, e.Mode);
                }

                currentModeOfOperation = e.Mode;
                if (ModeOfOperationChanged != null)
                {
                    ModeOfOperationChanged(this, e);
                }
            }
        }

        public event EventHandler<NextTrajectorySegmentIdChangedEventArgs> NextTrajectorySegmentIdChanged;
        /// <summary>
        /// Raised synchronously, and only when the UInt16 value differs from the cache, which
        /// starts at 0.
        /// </summary>
        protected void OnNextTrajectorySegmentIdChanged(NextTrajectorySegmentIdChangedEventArgs e)
        {
            if (currentNextTrajectorySegmentId != e.NextTrajectorySegmentId)
            {
                currentNextTrajectorySegmentId = e.NextTrajectorySegmentId;
                if (NextTrajectorySegmentIdChanged != null)
                {
                    NextTrajectorySegmentIdChanged(this, e);
                }
            }
        }

        public event EventHandler<PositionDemandValueChangedEventArgs> PositionDemandValueChanged;
        /// <summary>
        /// Runs on a thread-pool thread. Exceptions from subscribers are caught and logged, because
        /// an unhandled exception on such a thread ends the process.
        /// </summary>
        private void FirePositionDemandValueChanged(object obj)
        {
            try
            {
                if (PositionDemandValueChanged != null)
                {
                    PositionDemandValueChanged(this, obj as PositionDemandValueChangedEventArgs);
                }
            }
            catch (Exception e)
            {
                log.Error("Error FirePositionDemandValueChanged QueueUserWorkItem", e);
            }
        }

        public event EventHandler<PositionErrorValueChangedEventArgs> PositionErrorValueChanged;
        /// <summary>
        /// Raised synchronously. The cache starts at int.MaxValue, so the first real value normally
        /// counts as a change.
        /// </summary>
        protected void OnPositionErrorValueChanged(PositionErrorValueChangedEventArgs e)
        {
            if (currentPositionErrorValue != e.PositionErrorValue)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(numberFormatInfo, "IDString: {0} OnPositionErrorValueChanged - old: 0x{1:X} new: 0x{2:X}",
                        DeviceIdString, currentPositionErrorValue, e.PositionErrorValue);
                }

                currentPositionErrorValue = e.PositionErrorValue;
                if (PositionErrorValueChanged != null)
                {
                    PositionErrorValueChanged(this, e);
                }
            }
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;
        /// <summary>
        /// Compares the state decoded by DeviceState.GetDeviceState with the cache. A statusword
        /// change that leaves the state unchanged raises only StatuswordChanged.
        /// </summary>
        protected virtual void OnStateChanged(StateChangedEventArgs e)
        {
            if (currentState != e.State)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat(numberFormatInfo, "IDString: {0} OnStateChanged old: {1} new: {2}",
                        DeviceIdString, currentState, e.State);
                }

                currentState = e.State;
                if (StateChanged != null)
                {
                    StateChanged(this, e);
                }
            }
        }

        public event EventHandler<StatuswordChangedEventArgs> StatuswordChanged;
        /// <summary>
        /// Same thread-pool delivery and exception logging as FirePositionDemandValueChanged.
        /// </summary>
        private void FireStatusWordChanged(object obj)
        {
            try
            {
                if (StatuswordChanged != null)
                {
                    StatuswordChanged(this, obj as StatuswordChangedEventArgs);
                }
            }
            catch (Exception e)
            {
                log.Error("Error FireStatusWordChanged QueueUserWorkItem", e);
            }
        }

        public event EventHandler<TrajectoryBufferFreeCountChangedEventArgs> TrajectoryBufferFreeCountChanged;
        /// <summary>
        /// Raised synchronously, only when the raw UInt16 count changes, before any Int16
        /// conversion made by the getter.
        /// </summary>
        protected void OnTrajectoryBufferFreeCountChanged(TrajectoryBufferFreeCountChangedEventArgs e)
        {
            if (currentTrajectoryBufferFreeCount != e.TrajectoryBufferFreeCount)
            {
                currentTrajectoryBufferFreeCount = e.TrajectoryBufferFreeCount;
                if (TrajectoryBufferFreeCountChanged != null)
                {
                    TrajectoryBufferFreeCountChanged(this, e);
                }
            }
        }

        public event EventHandler<TrajectoryBufferStatusChangedEventArgs> TrajectoryBufferStatusChanged;
        /// <summary>
        /// Uses TrajectoryBufferStatus's != operator, starting from a status built from 0.
        /// </summary>
        protected void OnTrajectoryBufferStatusChanged(TrajectoryBufferStatusChangedEventArgs e)
        {
            if (currentTrajectoryBufferStatus != e.TrajectoryBufferStatus)
            {
                currentTrajectoryBufferStatus = e.TrajectoryBufferStatus;
                if (TrajectoryBufferStatusChanged != null)
                {
                    TrajectoryBufferStatusChanged(this, e);
                }
            }
        }

        public event EventHandler<VelocityDemandValueChangedEventArgs> VelocityDemandValueChanged;
        /// <summary>
        /// Only the PDO handler calls this in the shown code. The cache starts at int.MaxValue.
        /// </summary>
        protected void OnVelocityDemandValueChanged(VelocityDemandValueChangedEventArgs e)
        {
            if (currentVelocityDemandValue != e.VelocityDemandValue)
            {
                currentVelocityDemandValue = e.VelocityDemandValue;
                if (VelocityDemandValueChanged != null)
                {
                    VelocityDemandValueChanged(this, e);
                }
            }
        }
        #endregion Events
    }
}
