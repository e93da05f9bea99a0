#region Using Directives

using System;
using Drawing = System.Drawing;

using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Motion;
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
    /// Dummy implementation of the radius scale.
    /// </summary>
    public class DummyRadiusScale : BaseRadiusScale
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DummyRadiusScale"/> class.
        /// </summary>
        public DummyRadiusScale()
        {
            double nanometer = 0.01;
            MockAxis mockZAxis = new MockAxis(
                "Z",
                1,
                10000,
                -10000,
                100,
                10,
                Unit.NanoMeters,
                (1.0 / nanometer),
                Unit.NanoRadians,
                (1.0 / nanometer),
                Unit.MilliMeters,
                (1.0 / nanometer));

            mockZAxis.MoveMode = AxisMoveMode.Absolute;

            ZAxis = new AxisCoordinateSystem(mockZAxis,
                                             CoordinateSystemHandle,
                                             MockZAxisName,
                                             ZAxisCoordinateSystemName,
                                             Unit.MilliMeters);

            ZAxis.MoveToHome();
            ZAxis.PositionChanged += new EventHandler<PositionChangedEventArgs>(OnZAxisPositionChanged);

            RadiusScaleUnit = Unit.NanoMeters;

            PositionInstr = new DummyPositionInstrument(
                                ZAxis.GetActualPositionInUnit(RadiusScaleUnit),
                                RadiusScaleUnit);

            SetCatsEyePosition(DefaultCatsEyePosition, RadiusScaleUnit);
            SetConfocalPosition(DefaultConfocalPosition, RadiusScaleUnit);

            IsHomed = false;
            MotionSystem = true;
        }
        #endregion // Constructors


        #region Constants

        const int CoordinateSystemHandle = 101;
        const string MockZAxisName = "mockZAxisCS";
        const string ZAxisCoordinateSystemName = "ZAxisCS";
        #endregion // Constants


        /// <summary>
        /// Get/Set the units of the radius scale.
        /// </summary>
        /// <remarks>
        /// You might want to use the endpoint value to inject a specific unit for testing, but you
        /// can change it to whatever you want, since it is read/write.
        /// </remarks>
        public Unit Unit
        {
            get { return RadiusScaleUnit; }
            set { RadiusScaleUnit = value; }
        }


        /// <summary>
        /// Default value for Cats Eye in Dummy Radius Scale
        /// </summary>
        public static double DefaultCatsEyePosition 
        { 
            get { return 1.0; }
        }


        /// <summary>
        /// Default value for Confocal in Dummy Radius Scale
        /// </summary>
        public static double DefaultConfocalPosition
        {
            get { return 10.0; }
        }


        /// <summary>
        /// Get/Set the position instrument for the radius scale.
        /// </summary>
        /// <remarks>
        /// This is a test endpoint.  It has no production use.
        /// You might want to use this for a specific test.  Since it is public and read/write, you can use it
        /// for an additional injection point.
        /// </remarks>
        public IRadiusScalePositionInstrument PosInstr
        {
            get { return PositionInstr; }
            set { PositionInstr = value; }
        }


        /// <summary>
        /// Flips whether the radius scale has a motion system.
        /// </summary>
        /// <remarks>
        /// This is a test endpoint.  It has no production use.
        /// You might want to use this for a specific test.  Since it is public and read/write, you can use it
        /// for an additional injection point.
        /// </remarks>
        public void FlipHasMotionSystem()
        {
            MotionSystem = !MotionSystem;
        }


        private void UpdateDummyPositionInstrument()
        {
            DummyPositionInstrument dpi = PositionInstr as DummyPositionInstrument;

            if (dpi != null)
            {
                dpi.SetReportedPosition(ZAxis.GetActualPositionInUnit(RadiusScaleUnit),
                                        RadiusScaleUnit);
            }
        }


        #region BaseRadiusScale Members

        /// <summary>
        /// Moves the ZAXIS to the specified position.
        /// </summary>
        /// <param name="position">The position to move to.</param>
        /// <param name="unit">The unit of the position being sent.</param>
        /// <param name="relative">Whether the movement is relative to the current position.</param>
        /// <returns>True of successful.  False otherwise.</returns>
        public override bool GotoCustomPosition(double position, Unit unit, bool relative)
        {
            AxisMoveMode tempMode = ZAxis.MoveMode;
            if (!relative)
            {
                ZAxis.MoveMode = AxisMoveMode.Absolute;
                ZAxis.Move(position, unit);
            }
            else
            {
                ZAxis.MoveMode = AxisMoveMode.Relative;
                ZAxis.Move(position, unit);
            }

            ZAxis.MoveMode = tempMode;

            UpdateDummyPositionInstrument();

            return true;
        }


        /// <summary>
        /// Homes the ZAXIS.
        /// </summary>
        /// <returns>True if successful.  False otherwise.</returns>
        public override bool HomeZAxis()
        {
            IsHomed = true;
            return IsHomed;
        }
        #endregion
    }
}
