using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.RadiusScale
{
    /// <summary>
    /// Provides access to the Renishaw DMI on a stepnet
    /// </summary>
    [ActivationFactory("PiRenishaw", false)]
    public class PiRenishaw : BasePi
    {
        #region constants
        // ReSharper disable MemberCanBePrivate.Local
        private const string DefaultDeviceReference = "DmiRenishaw";
        private const string ParamNameDeviceReference = "DeviceReference";

        private const string NoDevicesLog = "No device collection to look for the Renishaw DMI on the stepnet.";

        private const string NoErrorRecovery =
            "No error has been detected. The position should be reliable.";

        private const string PowerLossRecovery =
            "The Renishaw device lost power. The device needs to be reset.";

        private const string AQuadBLossRecovery =
            "The Renishaw device lost the A-Quad-B signal. The device needs to be reset.";

        private const string FaultRecovery =
            "The Renishaw device had a fault. The device needs to be reset.";

        private const string BeamBreakRecovery =
            "The Renishaw beam was broken. The device needs to be reset.";

        private const string DefaultRecovery =
            "An unkown error has occurred. Automated recovery will attempt to re-initialize the position instrument on your command. If this fails the instrument should be restarted.";

            // ReSharper restore MemberCanBePrivate.Local
        #endregion constants

        #region class members
        private DmiRenishawOnStepnet renishawDevice;
        private static readonly ILog log = LogManager.GetLogger(typeof(PiRenishaw));
        #endregion class members

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PiRenishaw"/> class.
        /// </summary>
        /// <param name="piDeviceSection">The configuration section.</param>
        /// <param name="devices">The devices.</param>
        public PiRenishaw(
            ConfigurationSection piDeviceSection, HardwareDeviceCollection devices)
        {
            if (!ReferenceEquals(devices, null))
            {
                string deviceReference = DefaultDeviceReference;

                if (!ReferenceEquals(piDeviceSection, null))
                {
                    deviceReference = piDeviceSection.GetValue(ParamNameDeviceReference, DefaultDeviceReference);
                }

                renishawDevice = devices[deviceReference] as DmiRenishawOnStepnet;

                if (!ReferenceEquals(renishawDevice, null))
                {
                    InitializeConnection(false);
                }
                else
                {
                    SetIsOperational(false);
                    SetStatus(PositionInstrumentStatus.UnkownError);
                }
            }
            else
            {
                if (log.IsErrorEnabled)
                    log.Error(NoDevicesLog);
            
                SetIsOperational(false);
                SetStatus(PositionInstrumentStatus.UnkownError);
            }

        }
        #endregion constructor

        #region methods

        /// <summary>
        /// Initializes the connection to the Renishaw DMI.
        /// </summary>
        /// <param name="forceReset">if set to <c>true</c> device is assumed crashed and is reset.</param>
        private void InitializeConnection(bool forceReset)
        {
            SetIsOperational(false);

            if (forceReset)
            {
                renishawDevice.ResetRenishaw();
            }

            if (StatusCheck())
            {
                renishawDevice.GetPosition(IndexOfAir);
                if (StatusCheck())
                {
                    SetIsOperational(true);
                }
            }
        }

        /// <summary>
        /// Checks the status of the position instrument and 
        /// attempts to convert it to the new hardware state.
        /// </summary>
        /// <returns>
        /// true if no error is found else false.
        /// </returns>
        private bool StatusCheck()
        {
            switch (renishawDevice.Status)
            {
                case DmiRenishawStatus.NoError:
                    {
                        SetStatus(PositionInstrumentStatus.NoError);
                        return true;
                    }
                case DmiRenishawStatus.AQuadBLost:
                    {
                        SetStatus(PositionInstrumentStatus.AQuadBLost);
                        break;
                    }
                case DmiRenishawStatus.Fault:
                    {
                        SetStatus(PositionInstrumentStatus.Fault);
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Gets the current Z-axis position.
        /// </summary>
        /// <param name="unit">The unit to return the measurement in.</param>
        /// <returns>
        /// A double representing the position reading in
        /// the requested unit.
        /// </returns>
        public override double GetCurrentZAxisPosition(Unit unit)
        {
            if (StatusCheck())
            {
                double position = renishawDevice.GetAveragePosition(IndexOfAir, 5);

                if (StatusCheck())
                {
                    position = UnitConverter.ConvertToBaseUnit(position, Unit.NanoMeters);

                    return UnitConverter.ConvertFromBaseUnit(position, unit);
                }
            }

            return double.NaN;
        }

        #endregion methods

        #region properties

        /// <summary>
        /// Returns a description of the recovery action to be taken
        /// if the hardware detects a problem.
        /// </summary>
        public override string RecoveryAction
        {
            get
            {
                switch (Status)
                {
                    case PositionInstrumentStatus.NoError:
                        return NoErrorRecovery;
                    case PositionInstrumentStatus.PowerLoss:
                        return PowerLossRecovery;
                    case PositionInstrumentStatus.AQuadBLost:
                        return AQuadBLossRecovery;
                    case PositionInstrumentStatus.Fault:
                        return FaultRecovery;
                    case PositionInstrumentStatus.BeamBreak:
                        return BeamBreakRecovery;
                    default:
                        return DefaultRecovery;
                }
            }
        }

        /// <summary>
        /// Indicates whether or not the position instrument supports
        /// the automatic detection of known issues and the capability to
        /// safely and potentially automatically recover.
        /// 
        /// If this returns true then the InstrumentStatusRecovery event should 
        /// be implemented.
        /// </summary>
        public override bool CanRecoverAutomatically
        {
            get { return true; }
        }
        #endregion properties

        #region event handlers
        /// <summary>
        /// Recovers this instrument from a problem.
        /// </summary>
        /// <returns></returns>
        public override bool Recover()
        {
            if (CanRecoverAutomatically && !ReferenceEquals(renishawDevice, null))
            {
                if (Status != PositionInstrumentStatus.NoError)
                {
                    InitializeConnection(true);

                    return IsOperational && (Status == PositionInstrumentStatus.NoError);
                }
            }

            return false;
        }
        #endregion event handlers
    }
}
