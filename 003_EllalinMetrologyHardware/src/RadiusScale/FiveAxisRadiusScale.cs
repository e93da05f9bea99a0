using System;

using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Hardware.RadiusScale
{
  /// <summary>
  /// This implementation does not use a q-axis motor, instead
  /// it treat the radius scale hardware as an axis coordinate
  /// system along the z-axis. The position instrument is required
  /// and used in the move to validate the scale's actual position
  /// is at the desired position. This is done because there is
  /// no one-to-one linearity between actual z-axis movement and
  /// the scale's movement - there can be a small amount of
  /// friction/slippage. The z-axis must be homed in order to
  /// move the scale axis - no limit checking is done, so wrong
  /// values could crash the system.
  /// </summary>
  [ActivationFactory("FiveAxisRadiusScale", false)]
  public class FiveAxisRadiusScale : BaseRadiusScale
  {
    #region Fields

    private static readonly ILog log =
      LogManager.GetLogger(typeof(FiveAxisRadiusScale));

    private const double DefaultFeedForward = 0.001;
    private const int DefaultNumberOfMoves = 10;
    private const double DefaultSlippageTolerance = 0.001;
    private const Unit DefaultUnit = Unit.MilliMeters;
    private const int DefaultZAxisId = 14;

    private const string ParamNameMaxFeedForward = "MaxFeedForward";
    private const string ParamNameMaxNumberOfMoves = "MaxNumberOfMoves";
    private const string ParamNameSlippageTolerance = "SlipTolerance";
    private const string ParamNameRadiusScaleUnit = "RadiusScaleUnits";
    private const string ParamNameZAxisId = "ZAxisId";

    private const string NoMotionInstrumentLog =
      "No motion system available for radius scale moves.";
    private const string NoPositionInstrumentLog =
      "No position instrument available to validate radius scale moves.";
    private const string ZAxisNotHomedLog =
      "Z-Axis is not homed, cannot move radius scale hardware.";
    private const string ExceedMaxNumMovesLog =
      "Exceeded maximum number of adjustments moving radius scale hardware.";
    private const string GenericMoveExceptionLog =
      "Exception occurred during move.";
    private const string InvalidPositionLog =
      "Position instrument returned an invalid position during radius scale move.";

    private const string NoMotionInstrumentForHomeLog =
      "No motion system available to home the Z-Axis for radius scale moves.";
    private const string NoPositionInstrumentForHomeLog =
      "No position instrument available to home Z-Axis for radius scale moves with.";

    private double maxFeedForward;
    private double moveSlippageTolerance;
    private int maxNumberOfMoves;

    private int axisId;

    #endregion

    #region Construction

    public FiveAxisRadiusScale(ConfigurationSection config,
      IController controller,
      HardwareDeviceCollection devices)

    {
      maxFeedForward = DefaultFeedForward;
      maxNumberOfMoves = DefaultNumberOfMoves;
      moveSlippageTolerance = DefaultSlippageTolerance;
      RadiusScaleUnit = DefaultUnit;
      axisId = DefaultZAxisId;

      if (config != null)
      {
        maxFeedForward = config.GetValue<double>(ParamNameMaxFeedForward, DefaultFeedForward);
        maxNumberOfMoves = config.GetValue<int>(ParamNameMaxNumberOfMoves, DefaultNumberOfMoves);
        moveSlippageTolerance = config.GetValue<double>(ParamNameSlippageTolerance, DefaultSlippageTolerance);
        // Setting the radius scale unit can be done programmatically as well ...
        RadiusScaleUnit = (Unit)config.GetValue(ParamNameRadiusScaleUnit, typeof(Unit), DefaultUnit);
        axisId = config.GetValue<int>(ParamNameZAxisId, DefaultZAxisId);
      }

      CreatePositionInstrument(config, devices);

      MotionSystem = false;
      ZAxis = null;
      if (controller != null)
      {

        for(int xx = 0; xx < controller.Axes.Count; xx++ )
        {
          IAxis testAxis = controller.Axes[xx];

          for (int yy = 0; yy < testAxis.CoordinateSystems.Count; yy++)
          {
            IAxisCoordinateSystem candidateSys = testAxis.CoordinateSystems[yy];
            if (candidateSys.DeviceId == axisId)
            {
              ZAxis = candidateSys;
              break;
            }
          }

          if (ZAxis != null)
            break;
        }
      }

      if( ZAxis != null )
      {
        ZAxis.PositionChanged += new System.EventHandler<PositionChangedEventArgs>(OnZAxisPositionChanged);
        MotionSystem = true;
      }

      SetCatsEyePosition(double.NaN, RadiusScaleUnit);
      SetConfocalPosition(double.NaN, RadiusScaleUnit);
      IsHomed = false;
    }

    #endregion

    #region Operations

    public override bool GotoCustomPosition(double position, Unit unit, bool relative)
    {
      if (!MotionSystem)
      {
        if (log.IsErrorEnabled)
        {
          log.Error(NoMotionInstrumentLog);
        }
        return false;
      }
      if (PositionInstrument == null)
      {
        if (log.IsErrorEnabled)
        {
          log.Error(NoPositionInstrumentLog);
        }
        return false;
      }
      if (!IsHomed)
      {
        if (log.IsErrorEnabled)
        {
          log.Error(ZAxisNotHomedLog);
        }
        return false;
      }

      double desiredPosition = RadiusScaleUnitConverter.ConvertFromBaseUnit
        (RadiusScaleUnitConverter.ConvertToBaseUnit(position, unit), PositionInstrument.PositionUnit);

      double currentPosition = PositionInstrument.GetCurrentZAxisPosition(PositionInstrument.PositionUnit);

      // if move is relative then convert the relative distance to an absolute position, which is what we actually move to
      if (relative)
      {
        desiredPosition += currentPosition;
      }

      AxisMoveMode defaultMoveMode = ZAxis.MoveMode;
      ZAxis.MoveMode = AxisMoveMode.Relative;
      // move and check the actual position will require up to maxNumberOfMoves
      for(int iterations = 0;;iterations++)
      {
        if(iterations > 0)
        {
          currentPosition = PositionInstrument.GetCurrentZAxisPosition(PositionInstrument.PositionUnit);
        }
        
        // calculate the distance to the desired position from the current actual position
        double distance = currentPosition - desiredPosition;
        if (double.IsNaN(distance))
        {
          if (log.IsErrorEnabled)
          {
            log.Error(InvalidPositionLog);
          }
          ZAxis.MoveMode = defaultMoveMode;
          return false;
        }
        double distAbs = Math.Abs(distance);

        // Check to see how the move went ...
        if (distAbs <= moveSlippageTolerance)
        {
          break;
        }

        if (iterations > maxNumberOfMoves)
        {
          if (log.IsErrorEnabled)
          {
            log.Error(ExceedMaxNumMovesLog);
          }
          ZAxis.MoveMode = defaultMoveMode;
          return false;
        }

        double negAdjustment = distance * -1.0;

        // Make sure the move never exceeds the allowable feed forward, this should help
        // any thermal or overheating issues that result from too many forcefully fast moves...
        if (maxFeedForward > 0.0)
        {
          double baseAdjustment = maxFeedForward;
          if (Math.Abs(negAdjustment) < maxFeedForward)
          {
            baseAdjustment = Math.Abs(negAdjustment);
          }

          double posAdjustment, negVal;
          if (negAdjustment > 0.0)
          {
            posAdjustment = (negAdjustment + baseAdjustment);
            negVal = -1.0 * baseAdjustment;
          }
          else
          {
            posAdjustment = (negAdjustment - baseAdjustment);
            negVal = baseAdjustment;
          }
          try
          {
            ZAxis.Move(posAdjustment, PositionInstrument.PositionUnit);
            ZAxis.Move(negVal, PositionInstrument.PositionUnit);
            continue;
          }
          catch (Exception e)
          {
            if (log.IsErrorEnabled)
            {
              log.Error(GenericMoveExceptionLog, e);
            }
            ZAxis.MoveMode = defaultMoveMode;
            return false;
          }

        }

        try
        {
          ZAxis.Move(negAdjustment, PositionInstrument.PositionUnit);
        }
        catch (Exception e)
        {
          if (log.IsErrorEnabled)
          {
            log.Error(GenericMoveExceptionLog, e);
          }
          ZAxis.MoveMode = defaultMoveMode;
          return false;
        }
      }

      ZAxis.MoveMode = defaultMoveMode;
      return true;
    }

    public override bool HomeZAxis()
    {
      if (!MotionSystem)
      {
        if (log.IsErrorEnabled)
        {
          log.Error(NoMotionInstrumentForHomeLog);
        }
        return false;
      }

      if (PositionInstrument == null)
      {
        if (log.IsErrorEnabled)
        {
          log.Error(NoPositionInstrumentForHomeLog);
        }
        return false;
      }

      ZAxis.SetRange(ZAxis.GetActualPositionInUnit(ZAxis.PositionUnit), ZAxis.IsInverted);
      IsHomed = true;
      return true;
    }

    #endregion

    #region External Table and device manipulation
    #endregion

    #region Notifications
    #endregion

    #region Properties
    #endregion
  }
}
