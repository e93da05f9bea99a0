/*
 * Provides a radius scale with no motorized axis. Positions come from the position instrument that
 * is created from the configuration, and every requested move or homing is refused. The
 * constructor sets the unit, marks the device as not motorized, and leaves the scale unhomed with
 * unset positions.
 */
namespace Ellalin.Metrology.Hardware.RadiusScale
{
    using Ellalin.Metrology.Analysis.Interop;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces.Component;
    using Ellalin.Metrology.Motion.Interfaces;

    [ActivationFactory("ManualRadiusScale")]
    public class ManualRadiusScale : BaseRadiusScale
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ManualRadiusScale));

        private const Unit DefaultUnit = Unit.MilliMeters;

        private const string ParamNameRadiusScaleUnit = "RadiusScaleUnits";

        private const string NoMotionInstrumentLog = "No motion system available for radius scale moves.";

        private const string NoMotionInstrumentForHomeLog = "No motion system available to home the Z-Axis for radius scale moves.";

        public ManualRadiusScale(ConfigurationSection config, IController controller, HardwareDeviceCollection devices)
        {
            this.RadiusScaleUnit = ManualRadiusScale.DefaultUnit;

            if (config != null)
            {
                // A missing RadiusScaleUnits entry falls back to millimetres. A null config skips
                // the lookup and keeps the same default.
                this.RadiusScaleUnit = (Unit)config.GetValue(ParamNameRadiusScaleUnit, typeof(Unit), ManualRadiusScale.DefaultUnit);
            }

            this.CreatePositionInstrument(config, devices);
            this.MotionSystem = false;
            this.ZAxis = null; // this is a non-motorized device

            // Initialize the positions current positions to some invalid value.
            this.SetCatsEyePosition(double.NaN, this.RadiusScaleUnit);
            // NaN marks the confocal position, like the cat's eye position above, as unset until a
            // value is measured.
            this.SetConfocalPosition(double.NaN, this.RadiusScaleUnit);
            this.IsHomed = false;
        }

        public override bool GotoCustomPosition(double position, Unit unit, bool relative)
        {
            if (log.IsErrorEnabled)
            {
                log.Error(NoMotionInstrumentLog);
            }

            // With no motion system the move cannot happen. The error is logged only when error
            // logging is enabled, and false reports the refusal.
            return false;
        }

        public override bool HomeZAxis()
        {
            if (log.IsErrorEnabled)
            {
                log.Error(NoMotionInstrumentForHomeLog);
            }

            // Homing also fails with false. This method leaves IsHomed unchanged.
            return false;
        }
    }
}
