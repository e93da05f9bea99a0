/*
 * Reads a Z-axis position from a CAN-attached DMI encoder device and reports it as a position
 * instrument with status-based recovery. The constructor resolves the device and channel from
 * configuration and the device collection, then runs InitializeConnection, which marks the
 * instrument operational only if the device status word passes StatusCheck before and after a
 * position read. GetCurrentZAxisPosition applies the same check-read-check pattern to each
 * reading. RecoveryAction and CanRecoverAutomatically map the inherited Status to guidance, and
 * Recover uses them to decide whether to reset the device and run InitializeConnection again.
 */
using System;

using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.RadiusScale
{
    /// <summary>
    /// Position instrument resulting from using a Zmi Can Cpder.
    /// Supported for backwards compatiblity with legacy hardware.
    /// </summary>
    [ActivationFactory("PiCanCoder", false)]
    public class PiCanCoder :
        BasePi
    {
        #region Constants and Enums
        /// <summary>
        /// Configuration key and fallback for the name of the device looked up in the device
        /// collection; the fallback applies when the section is null or has no value.
        /// </summary>
        private const String DefaultDeviceReference = "DmiCanCoder";
        private const String paramNameDeviceReference = "DeviceReference";

        /// <summary>
        /// Fallback encoder channel; StatusCheck has channel-specific checks only for channels 1
        /// and 2.
        /// </summary>
        private const Int32 DefaultDmiChannel = 1;
        private const String paramNameDmiChannel = "DMIChannel";

        private const String NoDevicesLog = "No device collection to look for the CanCoder DMI.";

        /// <summary>
        /// Recovery texts returned by RecoveryAction, one per status; several statuses share
        /// DefaultRecovery.
        /// </summary>
        private const String NoErrorRecovery = "No error has been detected. The position should be reliable.";
        private const String PowerLossRecovery = "The device lost power. The device needs to be reset.";
        private const String DefaultRecovery = "An unkown error has occurred. Automated recovery will attempt to re-initialize the position instrument on your command. If this fails the instrument should be restarted.";
        private const String DigitalFilterRecovery = "A digital filer error has been detected. The device needs to be reset.";
        private const String InterpolatorOverflowRecovery = "Interpolator overflow detected. The device needs to be reset.";
        private const String PositionOverflowRecovery = "Position overflow detected. The device needs to be reset.";
        private const String QuadratureVelocityRecovery = "Quadrature velocity has been detected. The device needs to be reset.";
        private const String DllLockRecovery = "DLL Lock detected. The device needs to be reset.";
        private const String LaserLockRecovery = "Laser Lock detected. The device needs to be reset.";
        private const String SystemErrorRecovery = "Sytem error detected. The device needs to be reset.";
        private const String VSyncErrorRecovery = "VSync error detected. The device needs to be reset.";

        #endregion Constants and Enums

        #region Member Variables
        /// <summary>
        /// Stays null when the configured device is missing or is not a CanCoder; Recover checks
        /// for null before touching it.
        /// </summary>
        private CanCoder zmiDevice;
        private static readonly ILog log = LogManager.GetLogger(typeof(PiCanCoder));
        /// <summary>
        /// Channel passed to every GetPosition call and used by StatusCheck to pick which channel
        /// flags to test.
        /// </summary>
        private Int32 encoderChannel;
        #endregion Member Variables

        #region Constructor(s) and Destructor
        /// <summary>
        /// Constructor for the PI-CAN Coder.
        /// </summary>
        /// <param name="piDeviceSection">Configuration section that contains the configuration data for the position device.</param>
        /// <param name="devices">The device collection that contains at least one dmi device.</param>
        public PiCanCoder(ConfigurationSection piDeviceSection, HardwareDeviceCollection devices)
        {
            // With no device collection nothing can be resolved, so the instrument is left
            // non-operational with UnkownError.
            if (devices != null)
            {
                String deviceRef = DefaultDeviceReference;
                this.encoderChannel = DefaultDmiChannel;
                if (piDeviceSection != null)
                {
                    // Missing keys fall back to the defaults, so a section that names only the
                    // device still reads channel 1.
                    deviceRef = piDeviceSection.GetValue<String>(paramNameDeviceReference, DefaultDeviceReference);
                    this.encoderChannel = piDeviceSection.GetValue<Int32>(paramNameDmiChannel, DefaultDmiChannel);
                }

                // The "as" cast means a device of another type under this name is treated the same
                // as a missing one.
                this.zmiDevice = devices[deviceRef] as CanCoder;
                if (this.zmiDevice != null)
                {
                    this.InitializeConnection(false);
                }
                else
                {
                    this.SetIsOperational(false);
                    this.SetStatus(PositionInstrumentStatus.UnkownError);
                }
            }
            else
            {
                if (log.IsErrorEnabled)
                {
                    log.Error(NoDevicesLog);
                }

                this.SetIsOperational(false);
                this.SetStatus(PositionInstrumentStatus.UnkownError);
            }
        }
        #endregion Constructor(s) and Destructor

        #region Private Methods
        private void InitializeConnection(Boolean forceReset)
        {
            // Cleared first so that any failed check below leaves the instrument non-operational
            // rather than keeping an earlier true value.
            this.SetIsOperational(false);
            if (forceReset)
            {
                // Only Recover passes true; the constructor connects without resetting the device.
                this.zmiDevice.ResetDmi();
            }

            if ( this.StatusCheck() )
            {
                //Set the device index of refraction.
                this.zmiDevice.GetPosition(this.encoderChannel, this.IndexOfAir);

                //Have a final status check.
                if ( this.StatusCheck() )
                {
                    // Reached only when the status word passes on both sides of the position read.
                    this.SetIsOperational(true);
                }
            }
        }

        /// <summary>
        /// Determine the operational status of the device.
        /// </summary>
        /// <returns></returns>
        private Boolean StatusCheck()
        {
            // Channel-specific flags are tested only for channels 1 and 2; for example, a
            // configured channel 3 skips straight to the device-wide checks below.
            if (this.encoderChannel == 1)
            {
                if ( this.zmiDevice.StatusWord.IsChannel1DigitalFilterError )
                {
                    return false;
                }

                if ( this.zmiDevice.StatusWord.IsChannel1InterpolatorOverflow )
                {
                    return false;
                }

                if ( this.zmiDevice.StatusWord.IsChannel1PositionOverflow )
                {
                    return false;
                }

                if ( this.zmiDevice.StatusWord.IsChannel1QuadratureVelocityError )
                {
                    return false;
                }
            }
            else if ( this.encoderChannel == 2 )
            {
                if ( this.zmiDevice.StatusWord.IsChannel2DigitalFilterError )
                {
                    return false;
                }

                if (this.zmiDevice.StatusWord.IsChannel2InterpolatorOverflow )
                {
                    return false;
                }

                if ( this.zmiDevice.StatusWord.IsChannel2PositionOverflow )
                {
                    return false;
                }

                if ( this.zmiDevice.StatusWord.IsChannel2QuadratureVelocityError )
                {
                    return false;
                }
            }

            // Device-wide flags apply to every channel. Each of these returns false when its flag
            // is set, except the reference check, which fails when the reference is absent.
            if ( this.zmiDevice.StatusWord.IsDllLocked )
            {
                return false;
            }

            if ( this.zmiDevice.StatusWord.IsDmiError )
            {
                return false;
            }

            if ( this.zmiDevice.StatusWord.IsLaserLocked )
            {
                return false;
            }

            if ( !this.zmiDevice.StatusWord.IsReferencePresent )
            {
                return false;
            }

            if ( this.zmiDevice.StatusWord.IsSystemError )
            {
                return false;
            }

            if ( this.zmiDevice.StatusWord.IsVsyncError )
            {
                return false;
            }

            // All checks passed. StatusCheck only reads the status word and does not change Status
            // or IsOperational.
            return true;
        }

        #endregion Private Methods

        #region IPositionInstrument Members
        public override Double GetCurrentZAxisPosition(Unit unit)
        {
            // Checking both before and after the read rejects a value taken while the device was
            // already in error or that raised an error during the read.
            if ( this.StatusCheck() )
            {
                Double pos = this.zmiDevice.GetPosition(this.encoderChannel, this.IndexOfAir);
                if ( this.StatusCheck() )
                {
                    // The raw reading is taken to be in meters and converted through the base unit
                    // into the caller's unit.
                    pos = this.UnitConverter.ConvertToBaseUnit(pos, Unit.Meters);
                    return this.UnitConverter.ConvertFromBaseUnit(pos, unit);
                }
            }

            // NaN rather than an exception tells callers the reading is unusable; any failed
            // status check lands here.
            return Double.NaN;
        }
        #endregion

        #region Error handling and recovery

        /// <summary>
        /// Detailed recovery instructions.
        /// </summary>
        public override String RecoveryAction
        {
            get
            {
                // NoError and any status without a case fall to the default and get the no-error
                // text. PowerLoss is the only case here with its own text whose status is also not
                // automatically recoverable.
                switch (this.Status)
                {
                    case PositionInstrumentStatus.UnkownError:
                        return DefaultRecovery;
                    case PositionInstrumentStatus.BeamBreak:
                        return DefaultRecovery;
                    case PositionInstrumentStatus.TapeContactLost:
                        return DefaultRecovery;
                    case PositionInstrumentStatus.PowerLoss:
                        return PowerLossRecovery;
                    case PositionInstrumentStatus.Fault:
                        return DefaultRecovery;
                    case PositionInstrumentStatus.AQuadBLost:
                        return DefaultRecovery;
                    case PositionInstrumentStatus.DigitalFilterError:
                        return DigitalFilterRecovery;
                    case PositionInstrumentStatus.InterpolatorOverflow:
                        return InterpolatorOverflowRecovery;
                    case PositionInstrumentStatus.PositionOverflow:
                        return PositionOverflowRecovery;
                    case PositionInstrumentStatus.QuadratureVelocityError:
                        return QuadratureVelocityRecovery;
                    case PositionInstrumentStatus.DllLocked:
                        return DllLockRecovery;
                    case PositionInstrumentStatus.LaserLocked:
                        return LaserLockRecovery;
                    case PositionInstrumentStatus.SystemError:
                        return SystemErrorRecovery;
                    case PositionInstrumentStatus.VsyncError:
                        return VSyncErrorRecovery;
                    default:
                        return NoErrorRecovery;
                }
            }
        }

        /// <summary>
        /// Indicates that this is possible to recover.
        /// </summary>
        public override Boolean CanRecoverAutomatically
        {
            get
            {
                // BeamBreak, TapeContactLost, PowerLoss, Fault and AQuadBLost need manual action;
                // the device-level errors and UnkownError are treated as fixable by a reset.
                // Recover depends on this answer.
                switch (this.Status)
                {
                    case PositionInstrumentStatus.NoError:
                        return true;
                    case PositionInstrumentStatus.UnkownError:
                        return true;
                    case PositionInstrumentStatus.BeamBreak:
                        return false;
                    case PositionInstrumentStatus.TapeContactLost:
                        return false;
                    case PositionInstrumentStatus.PowerLoss:
                        return false;
                    case PositionInstrumentStatus.Fault:
                        return false;
                    case PositionInstrumentStatus.AQuadBLost:
                        return false;
                    case PositionInstrumentStatus.DigitalFilterError:
                        return true;
                    case PositionInstrumentStatus.InterpolatorOverflow:
                        return true;
                    case PositionInstrumentStatus.PositionOverflow:
                        return true;
                    case PositionInstrumentStatus.QuadratureVelocityError:
                        return true;
                    case PositionInstrumentStatus.DllLocked:
                        return true;
                    case PositionInstrumentStatus.LaserLocked:
                        return true;
                    case PositionInstrumentStatus.SystemError:
                        return true;
                    case PositionInstrumentStatus.VsyncError:
                        return true;
                    default:
                        return true; //no error
                }
            }
        }

        /// <summary>
        /// Recovers the instrument if possible.
        /// i.e. if refence signal is manageable with beam blocks, etc.
        /// </summary>
        /// <returns>
        /// True if it an be recovered (does happen asynchronously usually.)
        /// </returns>
        public override Boolean Recover()
        {
            // Recovery is attempted only for a recoverable, non-NoError status with a resolved
            // device, so an instrument that is already fine, or whose device was never found,
            // returns false without resetting anything.
            if ( this.CanRecoverAutomatically && 
                this.Status != PositionInstrumentStatus.NoError &&
                this.zmiDevice != null )
            {
                // A forced reset clears the device before the status word is checked again.
                this.InitializeConnection(true);
                // Success requires the reinitialised instrument to be operational and the
                // inherited Status to read NoError.
                return ( this.IsOperational && this.Status == PositionInstrumentStatus.NoError );
            }

            return false;
        }
        #endregion
    }
}
