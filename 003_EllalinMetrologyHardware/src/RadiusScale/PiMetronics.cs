/*
 * Reports the Z position by reading it from a motion axis found by name in the device collection.
 * The constructor resolves that name from the configuration section, defaulting to ZAxis, and
 * looks it up once. The result fixes status and the operational flag for the object's lifetime,
 * because nothing resolves the axis again. Position reads, the recovery text and Recover all
 * branch on the same null test of scaleAxis.
 */
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Hardware.RadiusScale
{
    /// <summary>
    /// Position instrument reading the Z position from the linear scale (Metronics readout) of the
    /// Z axis: the axis named by DeviceReference reports the scale reading as its actual position.
    /// </summary>
    [ActivationFactory("PiMetronics", false)]
    public class PiMetronics : BasePi
    {
        private const string DefaultDeviceReference = "ZAxis";
        private const string ParamNameDeviceReference = "DeviceReference";
        private const string NoErrorRecovery = "No error has been detected. The position should be reliable.";
        private const string NoScaleRecovery = "The linear scale axis was not found. The instrument configuration must name it.";

        private static readonly ILog log = LogManager.GetLogger(typeof(PiMetronics));
        private IAxisBase scaleAxis;

        public PiMetronics(ConfigurationSection piDeviceSection, HardwareDeviceCollection devices)
        {
            // Kept when no section is given; otherwise the section's DeviceReference value is
            // used, with the same default passed to GetValue.
            string deviceReference = DefaultDeviceReference;
            if (piDeviceSection != null)
            {
                deviceReference = piDeviceSection.GetValue(ParamNameDeviceReference, DefaultDeviceReference);
            }
            if (devices != null)
            {
                // The as cast turns a device of that name that is not an IAxisBase into null,
                // which is then handled like a missing axis.
                scaleAxis = devices[deviceReference] as IAxisBase;
            }
            if (scaleAxis != null)
            {
                SetStatus(PositionInstrumentStatus.NoError);
                SetIsOperational(true);
            }
            else
            {
                if (log.IsErrorEnabled)
                {
                    log.ErrorFormat("No linear scale axis {0} for the Metronics position instrument.", deviceReference);
                }
                SetIsOperational(false);
                SetStatus(PositionInstrumentStatus.UnkownError);
            }
        }

        public override double GetCurrentZAxisPosition(Unit unit)
        {
            if (scaleAxis == null)
            {
                // Callers get NaN instead of an exception, so they must test with double.IsNaN,
                // since every comparison with NaN is false.
                return double.NaN;
            }
            // The axis converts its actual position into the requested unit.
            return scaleAxis.GetActualPositionInUnit(unit);
        }

        public override string RecoveryAction
        {
            get { return scaleAxis != null ? NoErrorRecovery : NoScaleRecovery; }
        }

        public override bool CanRecoverAutomatically
        {
            get { return false; }
        }

        public override bool Recover()
        {
            // Does nothing to the hardware: true only if the axis was resolved at construction, so
            // a failed instance never recovers.
            return scaleAxis != null;
        }
    }
}
