#region Using Directives

using System;
using Drawing = System.Drawing;

using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Common.ExceptionHandling;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;

#endregion // Using Directives


namespace Ellalin.Metrology.Hardware.RadiusScale
{
    /// <summary>
    /// Base radius scale class.
    /// </summary>
    public abstract class BaseRadiusScale : HardwareDevice, IRadiusScale
    {
        #region Constructors

        /// <summary>
        /// Base radius scale 'null' constructor.
        /// </summary>
        protected BaseRadiusScale() : base() { }

        #endregion // Constructors


        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(BaseRadiusScale));
        private IAxisCoordinateSystem zaxis;
        private IRadiusScalePositionInstrument positionInstrument;
        private double catsEyePosition;
        private double confocalPosition;
        private Unit radiusScaleUnit;
        private LinearConverter radiusScaleUnitConverter;
        private bool isHomed;
        private bool motionSystem;
        private static ActivationFactory<IRadiusScalePositionInstrument> positionInstrumentFactory;
        #endregion // Fields


        #region Events

        public event EventHandler<PositionChangedEventArgs> RadiusScalePositionChanged;
        public event EventHandler<PositionChangedEventArgs> CatsEyePositionChanged;
        public event EventHandler<PositionChangedEventArgs> ConfocalPositionChanged;
        public event EventHandler<BooleanValueChangedEventArgs> IsHomedChanged;
        public event EventHandler<BooleanValueChangedEventArgs> MotionEnabledChanged;
        #endregion // Events

        #region Properties

        /// <summary>
        /// Returns whether a motion system is present.
        /// </summary>
        public bool HasMotionSystem
        {
            get { return motionSystem; }
        }


        /// <summary>
        /// Returns whether the ZAXIS has been successfully homed.
        /// </summary>
        public bool Homed
        {
            get { return isHomed; }
        }


        /// <summary>
        /// Returns the position instrument.
        /// </summary>
        public IRadiusScalePositionInstrument PositionInstrument
        {
            get { return positionInstrument; }
        }


        /// <summary>
        /// Returns the base unit.
        /// </summary>
        public Unit BaseUnit
        {
            get { return radiusScaleUnit; }
        }

        #endregion // Properties


        #region Protected Properties

        /// <summary>
        /// Returns/sets the position instrument.
        /// </summary>
        protected IRadiusScalePositionInstrument PositionInstr
        {
            get { return positionInstrument; }
            set { positionInstrument = value; }
        }


        /// <summary>
        /// Returns/sets whether the motion subsystem is enabled.
        /// </summary>
        protected bool MotionSystem
        {
            get { return motionSystem; }
            set
            {
                if (motionSystem != value)
                {
                    motionSystem = value;
                    OnMotionEnabledChanged(new BooleanValueChangedEventArgs(motionSystem));
                }
            }
        }
                

        /// <summary>
        /// Returns/sets the zaxis.
        /// </summary>
        protected IAxisCoordinateSystem ZAxis
        {
            get { return zaxis; }
            set { zaxis = value; }
        }


        /// <summary>
        /// Returns/sets the radius scale unit.
        /// </summary>
        protected Unit RadiusScaleUnit
        {
            get { return radiusScaleUnit; }
            set { radiusScaleUnit = value; }
        }


        /// <summary>
        /// Returns/sets the radius scale linear converter.
        /// </summary>
        protected LinearConverter RadiusScaleUnitConverter
        {
            get
            {
                if (radiusScaleUnitConverter == null)
                    radiusScaleUnitConverter = new LinearConverter(radiusScaleUnit);

                return radiusScaleUnitConverter;
            }
            set { radiusScaleUnitConverter = value; }
        }


        /// <summary>
        /// Returns/sets whether the zaxis has been homed.
        /// </summary>
        protected bool IsHomed
        {
            get { return isHomed; }
            set
            {
                if (isHomed != value)
                {
                    isHomed = value;
                    OnIsHomedChanged(new BooleanValueChangedEventArgs(isHomed));
                }
            }
        }

        #endregion // Protected Properties


        #region Public Methods

        /// <summary>
        /// Gets the cats eye position in the specified unit.
        /// </summary>
        /// <param name="unit">The unit that will be used to represent the result.</param>
        /// <returns>Returns the cats eye position converted to the specified unit.</returns>
        public double GetCatsEyePosition(Unit unit)
        {
            return RadiusScaleUnitConverter.ConvertFromBaseUnit(catsEyePosition, unit);
        }


        /// <summary>
        /// Sets the current position as the cat's eye position
        /// </summary>
        /// <returns>True if the position is successfully read from the position instrument.  False if
        /// an error is encountered while trying to read the position or if there is no position instrument.</returns>
        public bool SetCurrentPositionAsCatsEyePosition()
        {
            if (PositionInstrument == null)
            {
                if (log.IsErrorEnabled)
                    log.Error(NoPositionInstrumentLog);

                return false;
            }

            SetCatsEyePosition(positionInstrument.GetCurrentZAxisPosition(radiusScaleUnit), radiusScaleUnit);
            return true;
        }


        /// <summary>
        /// Sets the cat's eye position to the specified value in the specified units.
        /// </summary>
        /// <param name="position">The cat's eye position to set.</param>
        /// <param name="unit">The unit the position value is in.</param>
        public void SetCatsEyePosition(double position, Unit unit)
        {
            double catsEyePositionInBase = RadiusScaleUnitConverter.ConvertToBaseUnit(position, unit);
            if (catsEyePosition != catsEyePositionInBase)
            {
                catsEyePosition = catsEyePositionInBase;
                OnCatsEyePositionChanged(new PositionChangedEventArgs(catsEyePositionInBase,
                                                                   RadiusScaleUnitConverter.BaseUnit));
            }
        }


        /// <summary>
        /// Gets the confocal position in the specified unit.
        /// </summary>
        /// <param name="unit">The unit that will be used to represent the result.</param>
        /// <returns>Returns the confocal position converted to the specified unit.</returns>
        public double GetConfocalPosition(Unit unit)
        {
            return RadiusScaleUnitConverter.ConvertFromBaseUnit(confocalPosition, unit);
        }


        /// <summary>
        /// Sets the current position as the confocal position.
        /// </summary>
        /// <returns>True if the position is successfully read from the position instrument.  False if
        /// an error is encountered while trying to read the position or if there is no position instrument.</returns>
        public bool SetCurrentPositionAsConfocalPosition()
        {
            if (PositionInstrument == null)
            {
                if (log.IsErrorEnabled)
                    log.Error(NoPositionInstrumentLog);

                return false;
            }

            SetConfocalPosition(positionInstrument.GetCurrentZAxisPosition(radiusScaleUnit), radiusScaleUnit);

            return true;
        }


        /// <summary>
        /// Sets the confocal position to the specified value in the specified unit.
        /// </summary>
        /// <param name="position">The confocal position to set.</param>
        /// <param name="unit">The unit the position value is in.</param>
        public void SetConfocalPosition(double position, Unit unit)
        {
            double confocalPositionInBase = RadiusScaleUnitConverter.ConvertToBaseUnit(position, unit);
            if (confocalPosition != confocalPositionInBase)
            {
                confocalPosition = confocalPositionInBase;
                OnConfocalPositionChanged(new PositionChangedEventArgs(confocalPositionInBase,
                                                                    RadiusScaleUnitConverter.BaseUnit));
            }
        }


        /// <summary>
        /// Send the ZAXIS to the cats eye position.
        /// </summary>
        /// <returns>True of successful.  False otherwise.</returns>
        public bool GotoCatsEye()
        {
            return GotoCustomPosition(catsEyePosition, radiusScaleUnit, false);
        }


        /// <summary>
        /// Sends the ZAXIS to the confocal position.
        /// </summary>
        /// <returns>True if successful.  False otherwise.</returns>
        public bool GotoConfocal()
        {
            return GotoCustomPosition(confocalPosition, radiusScaleUnit, false);
        }
        #endregion // Public Methods


        #region Abstract Public Methods

        /// <summary>
        /// Moves the ZAXIS to the specified position.
        /// </summary>
        /// <param name="position">The position to move to.</param>
        /// <param name="unit">The unit of the position being sent.</param>
        /// <param name="relative">Whether the movement is relative to the current position.</param>
        /// <returns>True of successful.  False otherwise.</returns>
        public abstract bool GotoCustomPosition(double position, Unit unit, bool relative);


        /// <summary>
        /// Homes the ZAXIS.
        /// </summary>
        /// <returns>True if successful.  False otherwise.</returns>
        public abstract bool HomeZAxis();

        #endregion // Abstract Public Methods

        #region Event Handlers

        /// <summary>
        /// Called when the position of the zaxis changes.
        /// </summary>
        /// <param name="sender">The object from which this event was raised.</param>
        /// <param name="e">The parameters for this event.</param>
        protected void OnZAxisPositionChanged(object sender, PositionChangedEventArgs e)
        {
            if (PositionInstrument != null)
            {
                double currentPosition = PositionInstrument.GetCurrentZAxisPosition(PositionInstrument.PositionUnit);
                OnRadiusScalePosistionChanged(new PositionChangedEventArgs(currentPosition,
                                                                          PositionInstrument.PositionUnit));
            }
        }


        /// <summary>
        /// Called when the radius scale position changes.
        /// </summary>
        /// <param name="e">The parameters for this event.</param>
        protected virtual void OnRadiusScalePosistionChanged(PositionChangedEventArgs e)
        {
            if (RadiusScalePositionChanged != null)
            {
                RadiusScalePositionChanged(this, e);
            }
        }


        /// <summary>
        /// Notifies the listeners that the value for the cat's eye position has been changed.
        /// </summary>
        /// <param name="e">The parameters for this event.</param>
        protected virtual void OnCatsEyePositionChanged(PositionChangedEventArgs e)
        {
            if (CatsEyePositionChanged != null)
            {
                CatsEyePositionChanged(this, e);
            }
        }


        /// <summary>
        /// Notifies the listeners that the confocal position has changed.
        /// </summary>
        /// <param name="e">The parameters for this event.</param>
        protected virtual void OnConfocalPositionChanged(PositionChangedEventArgs e)
        {
            if (ConfocalPositionChanged != null)
            {
                ConfocalPositionChanged(this, e);
            }
        }


        /// <summary>
        /// Notifies the listeners that the value for the is homed state has changed.
        /// </summary>
        /// <param name="e">The parameters for this event.</param>
        protected virtual void OnIsHomedChanged(BooleanValueChangedEventArgs e)
        {
            if (IsHomedChanged != null)
            {
                IsHomedChanged(this, e);
            }
        }


        /// <summary>
        /// Notifies the listeners that the value for the motion enabled flag has changed.
        /// </summary>
        /// <param name="e">The parameters for this event.</param>
        protected virtual void OnMotionEnabledChanged(BooleanValueChangedEventArgs e)
        {
            if (MotionEnabledChanged != null)
            {
                MotionEnabledChanged(this, e);
            }
        }
        #endregion // Event Handlers

        
        /// <summary>
        /// Creates the position instrument.
        /// </summary>
        /// <param name="config">The radius scale config section.</param>
        protected void CreatePositionInstrument(ConfigurationSection config, HardwareDeviceCollection devices)
        {
            PositionInstr = null;

            ConfigurationSection piConfig = config.GetSection(PiSpecificConfigSectionName);

            ActivationFactory<IRadiusScalePositionInstrument> piFactory = GetDmiEncoderFactory();

            String type = piConfig.GetValue(PiDeviceTypeParamName,
                DefaultPiDeviceType);

            if (String.Compare(type, DefaultPiDeviceType, true) == 0)
            {
                // "Custom" is a special case.  It's probably easier to know what to do
                // rather than to special case this.
                String activationType = piConfig.GetValue(CustomActivationTypeParamName);

                if (!String.IsNullOrEmpty(activationType))
                {
                    PositionInstr = piFactory.MakeType(
                       activationType,
                        piConfig,
                        devices);
                }
            }
            else
            {
                try
                {
                    PositionInstr = piFactory.Make(
                        type,
                        piConfig,
                        devices);
                }
                catch (ActivationFactoryException e)
                {
                    log.Error(ExceptionFormatter.FormatDescription(e));
                }
            }

            if (PositionInstr != null)
                PositionInstr.IndexOfAir = config.GetValue(IndexOfAirParamName, DefaultIndexOfAir);
        }


        /// <summary>
        /// This creates the activation factory for the position instrument.
        /// </summary>
        protected static ActivationFactory<IRadiusScalePositionInstrument> GetDmiEncoderFactory()
        {
            if (positionInstrumentFactory == null)
            {
                InterfaceTypeConstraint constraint =
                    new InterfaceTypeConstraint(IPositionInstrumentConstraint);
                positionInstrumentFactory = new ActivationFactory<IRadiusScalePositionInstrument>(constraint);

                positionInstrumentFactory.Register(typeof(PiMetronics));
                positionInstrumentFactory.Register(typeof(PiRenishaw));
            }

            return positionInstrumentFactory;
        }


        #region Constants

        private const string NoPositionInstrumentLog =
            "No position instrument available to read radius scale position.";

        private const string PiSpecificConfigSectionName = @"\PositionInstrumentSpecific";
        private const string PiDeviceTypeParamName = "DeviceType";
        private const string DefaultPiDeviceType = "Custom";
        private const string CustomActivationTypeParamName = "CustomType";

        private const string IndexOfAirParamName = "IndexOfAir";
        private const int DefaultIndexOfAir = 1;

        // This is a type constraint for the radius scale position instrument..
        private const string IPositionInstrumentConstraint =
            @"Ellalin.Metrology.Hardware.RadiusScale.IRadiusScalePositionInstrument";
        #endregion
    }
}
