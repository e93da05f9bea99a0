using System.Linq;
using System.Text;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Motion.Acs {
  /// <summary>
  /// Specifies identifying and configuring information about an ACS axis.
  /// </summary>
  /// <Project>Ellalin.Metrology.Motion</Project>
  /// <NameSpace>Ellalin.Metrology.Motion.Acs</NameSpace>
  /// <ClassRevId>$Id$</ClassRevId>
  public class AcsAxisConfiguration {

    #region Fields

    private AcsAxisId   axisId;                   // id of the axis
    private string      label;                    // label of the axis
    private double      motorScalar = 1.0;          // Coefficient converts FPOS to MotorUnits.
    private Unit        motorUnits;                 // motor units of the axis
    private string      programBuffer;              // the buffer to which motion commands are routed for the axis
    private int         homeTimeout = -1;           // timeout used to ensure the axis homes in a prescribed time period
    private double      defaultVelocity = double.NaN;       // the default velocity to use when commanding an absolute move
    private Unit        defaultVelocityUnits;              // the motor units of the DefaultVelocity property
    private double      defaultAcceleration = double.NaN;   // the default acceleration/deceleration to use when commanding an absolute move
    private Unit        defaultAccelerationUnits;          // the motor units of the DefaultAcceleration property
    private double      defaultJerk = double.NaN;           // the default jerk to use when commanding an absolute move
    private Unit        defaultJerkUnits;           // the units of the DefaultJerk property
    private double      positionUpperLimit = double.NaN;    // the largest relative position reachable in the axis
    private double      positionLowerLimit = double.NaN;    // the smallest relative position reachable in the axis
    private Unit        limitUnits;                 // the units of the PositionUpperLimit and PositionLowerLimit properties
    private string      positionVariable = "FPOS";    // the variable name reporting the actual position of the axis
    private string      positionEventVariable = "APOS";  // the variable named used by events to read position
    private string      faultVariable = "FAULT";        // the variable name reporting an axes fault
    private int         afterMoveEventDelay;        // the delay after an axis move completes before checking position, in milliseconds
    private AcsAxisType axisType;                   // the type of motion axis
    private string      closedLoopEnabledVariable = string.Empty;   // the variable name reporting the enabled state of the axis
    private string      motorStateVariable = "MST";        // the variable name reporting the motor state
    private bool        positionDefinesPinState;          // indicates that the position of the lift pin axis defines the pin state and not commanded moves
    private double      liftPinHomeVelocity = 100.0;        // the default lift pin homing velocity
    private double      liftPinMoveVelocity = 1000.0;       // the default lift pin move velocity
    private double      liftPinHomeAcceleration = 1000.0;   // the default lift pin homing acceleration
    private double      liftPinMoveAcceleration = 1000.0;   // the default lift pin move acceleration
    private double      liftPinHomeDeceleration = 1000.0;   // the default lift pin homing deceleration
    private double      liftPinMoveDeceleration = 1000.0;   // the default lift pin move deceleration
    private double      liftPinHomeKillDeceleration = 10000.0; // the default lift pin homing kill deceleration
    private double      liftPinMoveKillDeceleration = 10000.0; // the default lift pin move kill deceleration
    private double      liftPinHomeJerk = 10000.0;          // the default lift pin homing jerk
    private double      liftPinMoveJerk = 10000.0;          // the default lift pin move jerk
    private double      liftPinFullUpPosition = -2200.0;     // the default lift pin full up position
    private double      liftPinPartialUpPosition = -1000.0;  // the default lift pin partial up position
    private double      liftPinDownPosition = 50.0;         // the default lift pin down position
    private bool        supportsErrorMapping;       // indicates if the axis supports enabling error mapping
    private bool        errorMappingEnabledOnInitialize;  // EnableErrorMapping is called on initialize
    private bool        errorMappingEnabledOnHome = true;        // EnableErrorMapping is called on home
    private int         errorMappingEnableDelay = 2000;         // delay after EnableErrorMapping is called
    private double      inPositionSmallVelocityLimit; // the limit used to assess InPosition with small velocity filtering
    private Unit        inPositionSmallVelocityUnit;        // the units for inPositionSmallVelocityLimit
    private string      logFileName = string.Empty;   // the name of the file to use for position event logging
    private double      reportPosition;       // the position to report when the home occurs, if NaN report the current position,
    // unless the home sensor is not active, then report 0.0.
    private int         logAtPositionCount = -1;   // Number of position events to log when AtPosition events
    // are enabled. -1 for unlimited.
    #endregion

    #region Instance Properties

    #region "No Doc Overview" Tag Properties

    /// <summary>
    /// Gets or sets AfterMoveEventDelay.
    /// </summary>
    /// <value></value>
    /// <DocOverviewIgnore/>
    public int AfterMoveEventDelay {
      get { return afterMoveEventDelay; }
      set { afterMoveEventDelay = value; }
    }

    #endregion "No Doc Overview" Tag Properties

    /// <summary>
    /// Gets or sets the id of the axis.
    /// </summary>
    /// <remarks>
    /// <note type="note">
    /// This value is used to select the axis to be involved in an ACS controller command.
    /// </note>
    /// </remarks>
    /// <value>The id of the axis.</value>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the AxisId property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// </code>
    /// </example>
    public AcsAxisId AxisId {
      get { return axisId; }
      set { axisId = value; }
    }

    /// <summary>
    /// Gets or sets the type of ACS axis being configured.
    /// </summary>
    /// <value>The type of ACS axis being configured.</value>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the AxisType property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// </code>
    /// </example>
    public AcsAxisType AxisType {
      get { return axisType; }
      set { axisType = value; }
    }

    /// <summary>
    /// Gets or sets ClosedLoopEnabledStatusVariable.
    /// </summary>
    /// <value></value>
    /// <DocOverviewIgnore/>
    public string ClosedLoopEnabledVariable {
      get { return closedLoopEnabledVariable; }
      set { closedLoopEnabledVariable = value; }
    }

    /// <summary>
    /// Gets or sets the default acceleration used by <see cref="AcsMotionAxis"/> to move the axis.
    /// </summary>
    /// <remarks>
    /// If the Acceleration value passed to an <see cref="AcsMotionAxis.MoveToPosition(double,double)"/> method is not specified
    /// or is NaN, then this value is used for the acceleration.
    /// </remarks>
    /// <value>The default acceleration used by <see cref="AcsMotionAxis"/> to move the axis.</value>
    /// <DocOverviewIgnore/>
    public double DefaultAcceleration {
      get { return defaultAcceleration; }
      set { defaultAcceleration = value; }
    }

    /// <summary>
    /// Gets or sets the DefaultAccelerationUnits of the nominal acceleration for the
    /// ACS axis.
    /// </summary>
    /// <value>
    /// The nominal acceleration for the ACS axis.
    /// </value>
    /// <DocOverviewIgnore/>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the DefaultAccelerationUnits property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// axisConfiguration.DefaultAccelerationUnits = Unit.G;
    /// </code>
    /// </example>
    public Unit DefaultAccelerationUnits {
      get { return defaultAccelerationUnits; }
      set { defaultAccelerationUnits = value; }
    }

    /// <summary>
    /// Gets or sets the default jerk (onset of acceleration) used by <see cref="AcsMotionAxis"/> to move the axis.
    /// </summary>
    /// <remarks>
    /// If the Jerk value passed to an <see cref="AcsMotionAxis.MoveToPosition(double,double)"/> method is not specified
    /// or is NaN, then this value is used for the jerk.
    /// </remarks>
    /// <DocOverviewIgnore/>
    public double DefaultJerk {
      get { return defaultJerk; }
      set { defaultJerk = value; }
    }

    /// <summary>
    /// Gets or sets the DefaultJerkUnits of the nominal acceleration for the
    /// ACS axis.
    /// </summary>
    /// <value>
    /// The nominal acceleration for the ACS axis.
    /// </value>
    /// <DocOverviewIgnore/>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the DefaultAccelerationUnits property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// axisConfiguration.DefaultAccelerationUnits = Unit.G;
    /// </code>
    /// </example>
    public Unit DefaultJerkUnits {
      get { return defaultJerkUnits; }
      set { defaultJerkUnits = value; }
    }

    /// <summary>
    /// Gets or sets the default velocity used by <see cref="AcsMotionAxis"/>  to move the axis.
    /// </summary>
    /// <remarks>
    /// If the Velocity value passed to an <see cref="AcsMotionAxis.MoveToPosition(double,double)"/> method is not specified
    /// or is NaN, then this value is used for the velocity.
    /// </remarks>
    /// <value>The default velocity used by <see cref="AcsMotionAxis"/>  to move the axis m.</value>
    /// <DocOverviewIgnore/>
    public double DefaultVelocity {
      get { return defaultVelocity; }
      set { defaultVelocity = value; }
    }

    /// <summary>
    /// Gets or sets the DefaultVelocityUnits of the velocity valid for the ACS axis.
    /// </summary>
    /// <value>
    /// The units of velocity valid for the ACS axis.
    /// </value>
    /// <DocOverviewIgnore/>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the AxisId property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// </code>
    /// </example>
    /// <DocOverviewIgnore/>
    public Unit DefaultVelocityUnits {
      get { return defaultVelocityUnits; }
      set { defaultVelocityUnits = value; }
    }

    /// <summary>
    /// Gets or set the delay in milliseconds between calling EnableErrorMapping and the first move over the axis.
    /// </summary>
    /// <value>
    /// Delay in milliseconds between calling EnableErrorMapping and the first move over the axis.
    /// </value>
    /// <remarks>
    /// This property sets the delay after calling EnableErrorMapping before the first
    /// motion can take place, thereby providing the time needed for the ACS Error Mapping table to be fully initialized.
    /// </remarks>
    /// <DocOverviewIgnore/>
    public int ErrorMappingEnableDelay {
      get { return errorMappingEnableDelay; }
      set { errorMappingEnableDelay = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to enable error mapping on home.
    /// </summary>
    /// <value>
    /// True if error mapping should be enabled on home; False if error mapping should
    /// not be enabled on home.
    /// </value>
    /// <DocOverviewIgnore/>
    public bool ErrorMappingEnabledOnHome {
      get { return errorMappingEnabledOnHome; }
      set { errorMappingEnabledOnHome = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to enable error mapping on initialize.
    /// </summary>
    /// <value>
    /// True if error mapping should be enabled on initialize; False if error mapping should
    /// not be enabled on initialize.
    /// </value>
    /// <DocOverviewIgnore/>
    public bool ErrorMappingEnabledOnInitialize {
      get { return errorMappingEnabledOnInitialize; }
      set { errorMappingEnabledOnInitialize = value; }
    }

    /// <summary>
    /// Gets or sets FaultVariable.
    /// </summary>
    /// <value></value>
    /// <DocOverviewIgnore/>
    public string FaultVariable {
      get { return faultVariable; }
      set { faultVariable = value; }
    }

    /// <summary>
    /// Gets or sets a timeout in msec that homing of the axis has to complete in or an
    /// exception is thrown.
    /// </summary>
    /// <remarks>
    /// This value is used by <see cref="AcsMotionAxis"/>  derived classes to determine the maximum
    /// time allowed for the axis to home before throwing an exception. Since it may take a
    /// long time for the axis to find a home sensor, the value has to be adequately large to
    /// prevent exceptions when the axis eventually homes. If the value of this property is -1, then
    /// the homing will never timeout, unless the TimeOutInterval property is set to non -1
    /// value.
    /// </remarks>
    /// <note type="note">This value is specified in milliseconds.</note>
    /// <value>
    /// The time in msec that homing of the axis has to complete in.
    /// </value>
    /// <DocOverviewIgnore/>
    public int HomeTimeout {
      get { return homeTimeout; }
      set { homeTimeout = value; }
    }

    /// <summary>
    /// Gets or sets the movement velocity limit below which the stage is determined to be InPosition
    /// if the InPosition criteria are satisfiied.
    /// </summary>
    /// <value>
    /// The velocity whose absolute value indicates that the ACS axis will be considered in position if
    /// it is less than the given value and the InPosition constraint is satisifed.
    /// </value>
    /// <remarks>
    /// InPositionSmallVelocityUnit determine the unit of measure.
    /// </remarks>
    public double InPositionSmallVelocityLimit {
      get { return inPositionSmallVelocityLimit; }
      set { inPositionSmallVelocityLimit = value; }
    }

    /// <summary>
    /// Gets or sets the units related to the <but>InPosition</but> velocity limit.
    /// </summary>
    /// <value>
    /// The units of the velocity valid for the ACS axis.
    /// </value>
    public Unit InPositionSmallVelocityUnit {
      get { return inPositionSmallVelocityUnit; }
      set { inPositionSmallVelocityUnit = value; }
    }

    /// <summary>
    /// Gets or sets the label of the axis.
    /// </summary>
    /// <note type="note">
    /// This string is used by <see cref="AcsAxisFactory"/>  to label the axis when one is
    /// configured from an xml file.
    /// </note>
    /// <value>The label of the axis.</value>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the Label property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// </code>
    ///  The following example is an xml fragment that configures an ACS axis using an xml file of
    ///  this format.
    ///  <code lang="xml">
    /// &lt;?xml version="1.0" encoding="utf-8" ?&gt;
    /// &lt;Axis Label="Gx"&gt;
    ///  &lt;AxisType&gt;Motion&lt;/AxisType&gt;
    ///  &lt;AxisId&gt;Gx&lt;/AxisId&gt;
    ///  &lt;MotorUnits&gt;Encoder&lt;/MotorUnits&gt;
    ///  &lt;AxisUnits&gt;Micrometer&lt;/AxisUnits&gt;
    ///  &lt;AxisScalar&gt;0.15&lt;/AxisScalar&gt;
    ///  &lt;ProgramBuffer&gt;1&lt;/ProgramBuffer&gt;
    ///  &lt;HomeTimeout&gt;120000&lt;/HomeTimeout&gt;
    ///  &lt;DefaultVelocity&gt;75&lt;/DefaultVelocity&gt;
    ///  &lt;DefaultVelocityUnits&gt;Encoder&lt;/DefaultVelocityUnits&gt;
    ///  &lt;DefaultAcceleration&gt;100&lt;/DefaultAcceleration&gt;
    ///  &lt;DefaultAccelerationUnits&gt;Encoder&lt;/DefaultAccelerationUnits&gt;
    ///  &lt;PositionUpperLimit&gt;220000&lt;/PositionUpperLimit&gt;
    ///  &lt;PositionLowerLimit&gt;-150&lt;/PositionLowerLimit&gt;
    ///  &lt;PositionLimitUnits&gt;Encoder&lt;/PositionLimitUnits&gt;
    ///  &lt;PositionVariable&gt;FPOS&lt;/PositionVariable&gt;
    ///  &lt;ClosedLoopEnabledVariable&gt;FAULT.#CLOSE&lt;/ClosedLoopEnabledVariable&gt;
    /// &lt;/Axis&gt;
    /// </code>
    /// </example>
    public string Label {
      get { return label; }
      set { label = value; }
    }

    /// <summary>
    /// Gets or sets the position the PinDownCommand should move the pin to.
    /// </summary>
    /// <value>
    /// The position the PinDownCommand should move the pin to.
    /// </value>
    public double LiftPinDownPosition {
      get { return liftPinDownPosition; }
      set { liftPinDownPosition = value; }
    }

    /// <summary>
    /// Gets or sets the position the FullPinUpCommand should move the pin to.
    /// </summary>
    /// <value>
    /// The position the FullPinUpCommand should move the pin to.
    /// </value>
    public double LiftPinFullUpPosition {
      get { return liftPinFullUpPosition; }
      set { liftPinFullUpPosition = value; }
    }

    /// <summary>
    /// Gets or sets the acceleration used for the HomeCommand.
    /// </summary>
    /// <value>
    /// The acceleration used for the HomeCommand.
    /// </value>
    public double LiftPinHomeAcceleration {
      get { return liftPinHomeAcceleration; }
      set { liftPinHomeAcceleration = value; }
    }

    /// <summary>
    /// Gets or sets the deceleration used for the HomeCommand.
    /// </summary>
    /// <value>
    /// The deceleration used for the HomeCommand.
    /// </value>
    public double LiftPinHomeDeceleration {
      get { return liftPinHomeDeceleration; }
      set { liftPinHomeDeceleration = value; }
    }

    /// <summary>
    /// Gets or sets the jerk used for the HomeCommand.
    /// </summary>
    /// <value>
    /// The jerk used for the HomeCommand.
    /// </value>
    public double LiftPinHomeJerk {
      get { return liftPinHomeJerk; }
      set { liftPinHomeJerk = value; }
    }

    /// <summary>
    /// Gets or sets the kill deceleration used for the HomeCommand.
    /// </summary>
    /// <value>
    /// The kill deceleration used for the HomeCommand.
    /// </value>
    public double LiftPinHomeKillDeceleration {
      get { return liftPinHomeKillDeceleration; }
      set { liftPinHomeKillDeceleration = value; }
    }

    /// <summary>
    /// Gets or sets the velocity used for the HomeCommand.
    /// </summary>
    /// <value>
    /// The velocity used for the HomeCommand.
    /// </value>
    public double LiftPinHomeVelocity {
      get { return liftPinHomeVelocity; }
      set { liftPinHomeVelocity = value; }
    }

    /// <summary>
    /// Gets or sets the acceleration used for the PinMove commands.
    /// </summary>
    /// <value>
    /// The acceleration used for the PinMove commands.
    /// </value>
    public double LiftPinMoveAcceleration {
      get { return liftPinMoveAcceleration; }
      set { liftPinMoveAcceleration = value; }
    }

    /// <summary>
    /// Gets or sets the deceleration used for the PinMove commands.
    /// </summary>
    /// <value>
    /// The deceleration used for the PinMove commands.
    /// </value>
    public double LiftPinMoveDeceleration {
      get { return liftPinMoveDeceleration; }
      set { liftPinMoveDeceleration = value; }
    }

    /// <summary>
    /// Gets or sets the jerk used for the PinMove commands.
    /// </summary>
    /// <value>
    /// The jerk used for the PinMove commands.
    /// </value>
    public double LiftPinMoveJerk {
      get { return liftPinMoveJerk; }
      set { liftPinMoveJerk = value; }
    }

    /// <summary>
    /// Gets or sets the kill deceleration used for the PinMove commands.
    /// </summary>
    /// <value>
    /// The kill deceleration used for the PinMove commands.
    /// </value>
    public double LiftPinMoveKillDeceleration {
      get { return liftPinMoveKillDeceleration; }
      set { liftPinMoveKillDeceleration = value; }
    }

    /// <summary>
    /// Gets or sets the velocity used for the PinMove commands.
    /// </summary>
    /// <value>
    /// The velocity used for the PinMove commands.
    /// </value>
    public double LiftPinMoveVelocity {
      get { return liftPinMoveVelocity; }
      set { liftPinMoveVelocity = value; }
    }

    /// <summary>
    /// Gets or sets the position the DieUpCommand should move the pin to.
    /// </summary>
    /// <value>
    /// The position the DieUpCommand should move the pin to.
    /// </value>
    public double LiftPinPartialUpPosition {
      get { return liftPinPartialUpPosition; }
      set { liftPinPartialUpPosition = value; }
    }

    /// <summary>
    /// Gets or sets the default units of the PositionUpperLimit and PositionLowerLimit of the
    /// axis.
    /// </summary>
    /// <value>
    /// The default units of the axis limits.
    /// </value>
    /// <DocOverviewIgnore/>
    public Unit LimitUnits {
      get { return limitUnits; }
      set { limitUnits = value; }
    }

    /// <summary>
    /// Gets or sets the number of entries to log for position logging.
    /// </summary>
    /// <value>
    /// The number of entries to log.
    /// </value>
    public int LogAtPositionCount {
      get { return logAtPositionCount; }
      set { logAtPositionCount = value; }
    }

    /// <summary>
    /// Gets or sets Triggering position event logging configuration name.
    /// </summary>
    /// <value>
    /// The Triggering position event logging output file name.
    /// </value>
    public string LogFileName {
      get { return logFileName; }
      set { logFileName = value; }
    }

    /// <summary>
    /// The factor by which positioning input values to this axis are scaled.
    /// Not used for FPOS reads, which are always in controller units.
    /// </summary>
    /// <value>
    /// The factor by which positioning input values to this axis are scaled.
    /// </value>
    public double MotorScalar {
      get { return motorScalar; }
      set { motorScalar = value; }
    }

    /// <summary>
    /// Convenience property to look up this axis' MST variable.
    /// </summary>
    /// <value>
    /// The name of the MST variable.
    /// </value>
    /// <DocOverviewIgnore/>
    public string MotorStateVariable {
      get { return motorStateVariable; }
      set { motorStateVariable = value; }
    }

    /// <summary>
    /// Gets or sets the motor units of the axis.
    /// </summary>
    /// <value>
    /// The motor units of the axis.
    /// </value>
    /// <remarks>
    /// The controller does not acknowledge transfer units. All positions and velocities
    /// are in controller native units. When doing tuning or other non-production tasks,
    /// motor units offer a more appropriate comparison basis for tuning quantities. The
    /// <see cref="IAxisConfiguration.AxisUnits"/> are an arbitrary applications units choice.
    /// </remarks>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the MotorUnits property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// axisConfiguration.MotorUnits = Unit.MotorCounts;
    /// </code>
    /// </example>
    public Unit MotorUnits {
      get { return motorUnits; }
      set { motorUnits = value; }
    }

    /// <summary>
    /// Gets or sets PositionDefinesPinState.
    /// </summary>
    /// <value></value>
    /// <DocOverviewIgnore/>
    public bool PositionDefinesPinState {
      get { return positionDefinesPinState; }
      set { positionDefinesPinState = value; }
    }

    /// <summary>
    /// Gets or sets the name of the variable that is used to get the axis position in the FPOS event.
    /// </summary>
    /// <value>The name of the variable used to get the axis FPOS.</value>
    /// <remarks>
    /// Normally this variable is #FPOS, but may be a user integer variable whose position updates
    /// are controlled carefully. One example of this is the PCT_LATP axis.
    /// </remarks>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the PositionEventVariable property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// axisConfiguration.PositionEventVariable = "#FPOS";
    /// </code>
    ///  When configuring an axis from an xml file, the following xml fragment is used.
    ///  <code lang="xml">
    /// &lt;?xml version="1.0" encoding="utf-8" ?&gt;
    /// &lt;Axis Label="Gx"&gt;
    ///  &lt;AxisType&gt;Motion&lt;/AxisType&gt;
    ///  &lt;AxisId&gt;Gx&lt;/AxisId&gt;
    ///  &lt;MotorUnits&gt;Encoder&lt;/MotorUnits&gt;
    ///  &lt;AxisUnits&gt;Micrometer&lt;/AxisUnits&gt;
    ///  &lt;AxisScalar&gt;0.15&lt;/AxisScalar&gt;
    ///  &lt;ProgramBuffer&gt;1&lt;/ProgramBuffer&gt;
    ///  &lt;HomeTimeout&gt;120000&lt;/HomeTimeout&gt;
    ///  &lt;DefaultVelocity&gt;75&lt;/DefaultVelocity&gt;
    ///  &lt;DefaultVelocityUnits&gt;Encoder&lt;/DefaultVelocityUnits&gt;
    ///  &lt;DefaultAcceleration&gt;100&lt;/DefaultAcceleration&gt;
    ///  &lt;DefaultAccelerationUnits&gt;Encoder&lt;/DefaultAccelerationUnits&gt;
    ///  &lt;PositionUpperLimit&gt;220000&lt;/PositionUpperLimit&gt;
    ///  &lt;PositionLowerLimit&gt;-150&lt;/PositionLowerLimit&gt;
    ///  &lt;PositionLimitUnits&gt;Encoder&lt;/PositionLimitUnits&gt;
    ///  &lt;PositionVariable&gt;FPOS&lt;/PositionVariable&gt;
    ///  &lt;PositionEventVariable&gt;#FPOS&lt;/PositionEventVariable&gt;
    ///  &lt;ClosedLoopEnabledVariable&gt;FAULT.#CLOSE&lt;/ClosedLoopEnabledVariable&gt;
    /// &lt;/Axis&gt;
    /// </code>
    /// </example>
    /// <DocOverviewIgnore/>
    public string PositionEventVariable {
      get { return positionEventVariable; }
      set { positionEventVariable = value; }
    }

    /// <summary>
    /// Gets or sets the lower limit of the axis expressed in the DefaultAccelerationUnits units.
    /// </summary>
    /// <remarks>
    /// A value of double.NaN (the default) indicates that the limit is not being specified.
    /// </remarks>
    /// <value>The lower limit of the axis.</value>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the positional range of the axis.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration ();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// axisConfiguration.PositionLowerLimit = MyPositionLowerLimit;
    /// axisConfiguration.PositionUpperLimit = MyPositionUpperLimit;
    /// </code>
    /// </example>
    /// <DocOverviewIgnore/>
    public double PositionLowerLimit {
      set { positionLowerLimit = value; }
      get { return positionLowerLimit; }
    }

    /// <summary>
    /// Gets or sets the upper limit of the axis expressed in the DefaultAccelerationUnits units.
    /// </summary>
    /// <remarks>
    /// A value of double.NaN (the default) indicates that the limit is not being specified.
    /// </remarks>
    /// <value>The upper limit of the axis.</value>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the positional range of the axis.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration ();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// axisConfiguration.PositionLowerLimit = MyPositionLowerLimit;
    /// axisConfiguration.PositionUpperLimit = MyPositionUpperLimit;
    /// </code>
    /// </example>
    /// <DocOverviewIgnore/>
    public double PositionUpperLimit {
      set { positionUpperLimit = value; }
      get { return positionUpperLimit; }
    }

    /// <summary>
    /// Gets or sets the variable name that is used to get the axis position in FPOS.
    /// </summary>
    /// <value>The name of the variable used to get the axis FPOS.</value>
    /// <remarks>
    /// Normally this variable is #FPOS, but may be the user variable used to upload
    /// the position of the axis to limit changes in position updates.
    /// </remarks>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the PositionVariable property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.Label = "TriggerX";
    /// axisConfiguration.PositionVariable = "FPOS";
    /// </code>
    ///  When configuring an axis from an xml file, the following xml fragment is used.
    ///  <code lang="xml">
    /// &lt;?xml version="1.0" encoding="utf-8" ?&gt;
    /// &lt;Axis Label="Gx"&gt;
    ///  &lt;AxisType&gt;Motion&lt;/AxisType&gt;
    ///  &lt;AxisId&gt;Gx&lt;/AxisId&gt;
    ///  &lt;MotorUnits&gt;Encoder&lt;/MotorUnits&gt;
    ///  &lt;AxisUnits&gt;Micrometer&lt;/AxisUnits&gt;
    ///  &lt;AxisScalar&gt;0.15&lt;/AxisScalar&gt;
    ///  &lt;ProgramBuffer&gt;1&lt;/ProgramBuffer&gt;
    ///  &lt;HomeTimeout&gt;120000&lt;/HomeTimeout&gt;
    ///  &lt;DefaultVelocity&gt;75&lt;/DefaultVelocity&gt;
    ///  &lt;DefaultVelocityUnits&gt;Encoder&lt;/DefaultVelocityUnits&gt;
    ///  &lt;DefaultAcceleration&gt;100&lt;/DefaultAcceleration&gt;
    ///  &lt;DefaultAccelerationUnits&gt;Encoder&lt;/DefaultAccelerationUnits&gt;
    ///  &lt;PositionUpperLimit&gt;220000&lt;/PositionUpperLimit&gt;
    ///  &lt;PositionLowerLimit&gt;-150&lt;/PositionLowerLimit&gt;
    ///  &lt;PositionLimitUnits&gt;Encoder&lt;/PositionLimitUnits&gt;
    ///  &lt;PositionVariable&gt;FPOS&lt;/PositionVariable&gt;
    ///  &lt;ClosedLoopEnabledVariable&gt;FAULT.#CLOSE&lt;/ClosedLoopEnabledVariable&gt;
    /// &lt;/Axis&gt;
    /// </code>
    /// </example>
    public string PositionVariable {
      get { return positionVariable; }
      set { positionVariable = value; }
    }

    /// <summary>
    /// Gets or sets the buffer to which motion commands should be written for the <see cref="AcsMotionAxis"/>.
    /// </summary>
    /// <value>The buffer of.</value>
    /// <example>
    /// The following example defines a new instance of the AcsAxisConfiguration class and sets
    /// some properties including the ProgramBuffer property.
    /// <code>
    /// AcsAxisConfiguration axisConfiguration = new AcsAxisConfiguration();
    /// axisConfiguration.AxisType = AcsAxisType.Motion;
    /// axisConfiguration.AxisId = AcsAxisId.PiezoX;
    /// axisConfiguration.ProgramBuffer = "2";
    /// </code>
    ///  When configuring an axis from an xml file, the following xml fragment is used.
    ///  <code lang="xml">
    /// &lt;?xml version="1.0" encoding="utf-8" ?&gt;
    /// &lt;Axis Label="Gx"&gt;
    ///  &lt;AxisType&gt;Motion&lt;/AxisType&gt;
    ///  &lt;AxisId&gt;Gx&lt;/AxisId&gt;
    ///  &lt;MotorUnits&gt;Encoder&lt;/MotorUnits&gt;
    ///  &lt;AxisUnits&gt;Micrometer&lt;/AxisUnits&gt;
    ///  &lt;AxisScalar&gt;0.15&lt;/AxisScalar&gt;
    ///  &lt;ProgramBuffer&gt;1&lt;/ProgramBuffer&gt;
    ///  &lt;HomeTimeout&gt;120000&lt;/HomeTimeout&gt;
    ///  &lt;DefaultVelocity&gt;75&lt;/DefaultVelocity&gt;
    ///  &lt;DefaultVelocityUnits&gt;Encoder&lt;/DefaultVelocityUnits&gt;
    ///  &lt;DefaultAcceleration&gt;100&lt;/DefaultAcceleration&gt;
    ///  &lt;DefaultAccelerationUnits&gt;Encoder&lt;/DefaultAccelerationUnits&gt;
    ///  &lt;PositionUpperLimit&gt;220000&lt;/PositionUpperLimit&gt;
    ///  &lt;PositionLowerLimit&gt;-150&lt;/PositionLowerLimit&gt;
    ///  &lt;PositionLimitUnits&gt;Encoder&lt;/PositionLimitUnits&gt;
    ///  &lt;PositionVariable&gt;FPOS&lt;/PositionVariable&gt;
    ///  &lt;ClosedLoopEnabledVariable&gt;FAULT.#CLOSE&lt;/ClosedLoopEnabledVariable&gt;
    /// &lt;/Axis&gt;
    /// </code>
    /// </example>
    /// <DocOverviewIgnore/>
    public string ProgramBuffer {
      get { return programBuffer; }
      set { programBuffer = value; }
    }

    /// <summary>
    /// Gets or sets the position to report after the home occurs.
    /// A value of NaN indicates the current position should be reported, unless
    /// the sensor is not active, then the home position is 0.0.
    /// </summary>
    /// <value>
    /// The position to report after a home is detected. A NaN indicates the current position.
    /// </value>
    /// <DocOverviewIgnore/>
    public double ReportPosition {
      get { return reportPosition; }
      set { reportPosition = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the ACS controller supports enabling/disabling error mapping for this axis.
    /// </summary>
    /// <value>
    /// True if the controller supports enabling error mapping; otherwise, False.
    /// </value>
    /// <DocOverviewIgnore/>
    public bool SupportsErrorMapping {
      get { return supportsErrorMapping; }
      set { supportsErrorMapping = value; }
    }

    #endregion Instance Properties

    #region Instance Methods

    /// <summary>
    /// Loads the specified section.
    /// </summary>
    /// <param name="section">The section.</param>
    public void Load(ConfigurationSection section) {
      string strAxisType = section.GetValue("AxisType", EnumUtil.ToString(AcsAxisType.Motion));
      axisType = EnumUtil.Parse<AcsAxisType>(strAxisType);
      axisId = (AcsAxisId)section.GetValue("AxisId", typeof(AcsAxisId), axisId);
      label = section.Name;
      motorScalar = section.GetValue("MotorScalar", motorScalar);
      motorUnits = (Unit)section.GetValue("MotorUnits", typeof(Unit), motorUnits);
      programBuffer = section.GetValue("ProgramBuffer", programBuffer);
      homeTimeout = section.GetValue("HomeTimeout", homeTimeout);
      defaultVelocity = section.GetValue("DefaultVelocity", defaultVelocity);
      defaultVelocityUnits = (Unit)section.GetValue("DefaultVelocityUnits", typeof(Unit), defaultVelocityUnits);
      defaultAcceleration = section.GetValue("DefaultAcceleration", defaultAcceleration);
      defaultAccelerationUnits = (Unit)section.GetValue("DefaultAccelerationUnits", typeof(Unit), defaultAccelerationUnits);
      defaultJerk = section.GetValue("DefaultJerk", defaultJerk);
      defaultJerkUnits = (Unit)section.GetValue("DefaultJerkUnits", typeof(Unit), defaultJerkUnits);
      positionLowerLimit = section.GetValue("PositionLowerLimit", positionLowerLimit);
      positionUpperLimit = section.GetValue("PositionUpperLimit", positionUpperLimit);
      limitUnits = (Unit)section.GetValue("PositionLimitUnits", typeof(Unit), limitUnits);
      positionVariable = section.GetValue("PositionVariable", positionVariable);
      positionEventVariable = section.GetValue("PositionEventVariable", positionEventVariable);
      faultVariable = section.GetValue("FaultVariable", faultVariable);
      afterMoveEventDelay = section.GetValue("AfterMoveEventDelay", afterMoveEventDelay);
      closedLoopEnabledVariable = section.GetValue("ClosedLoopEnabledVariable", closedLoopEnabledVariable);
      motorStateVariable = section.GetValue("MotorStateVariable", motorStateVariable);
      supportsErrorMapping = section.GetValue("SupportsErrorMapping", supportsErrorMapping);
      errorMappingEnabledOnInitialize = section.GetValue("ErrorMappingEnabledOnInitialize", errorMappingEnabledOnInitialize);
      errorMappingEnabledOnHome = section.GetValue("ErrorMappingEnabledOnHome", errorMappingEnabledOnHome);
      errorMappingEnableDelay = section.GetValue("ErrorMappingEnableDelay", errorMappingEnableDelay);
      if (errorMappingEnableDelay < 0) {
        errorMappingEnableDelay = 0;
      }
      inPositionSmallVelocityLimit = section.GetValue("InPositionSmallVelocityLimit", inPositionSmallVelocityLimit);
      inPositionSmallVelocityUnit = (Unit)section.GetValue("InPositionSmallVelocityUnit", typeof(Unit), inPositionSmallVelocityUnit);
      if (inPositionSmallVelocityLimit < 0.0) {
        inPositionSmallVelocityLimit = -inPositionSmallVelocityLimit;
      }
      logFileName = section.GetValue("LogFileName", logFileName);
      reportPosition = section.GetValue("ReportPosition", reportPosition);
      logAtPositionCount = section.GetValue("LogAtPositionCount", logAtPositionCount);

      liftPinHomeVelocity = section.GetValue("LiftPinHomeVelocity", liftPinHomeVelocity);
      liftPinMoveVelocity = section.GetValue("LiftPinMoveVelocity", liftPinMoveVelocity);

      liftPinHomeAcceleration = section.GetValue("LiftPinHomeAcceleration", liftPinHomeAcceleration);
      liftPinMoveAcceleration = section.GetValue("LiftPinMoveAcceleration", liftPinMoveAcceleration);

      liftPinHomeDeceleration = section.GetValue("LiftPinHomeDeceleration", liftPinHomeDeceleration);
      liftPinMoveDeceleration = section.GetValue("LiftPinMoveDeceleration", liftPinMoveDeceleration);

      liftPinHomeKillDeceleration = section.GetValue("LiftPinHomeKillDeceleration", liftPinHomeKillDeceleration);
      liftPinMoveKillDeceleration = section.GetValue("LiftPinMoveKillDeceleration", liftPinMoveKillDeceleration);

      liftPinHomeJerk = section.GetValue("LiftPinHomeJerk", liftPinHomeJerk);
      liftPinMoveJerk = section.GetValue("LiftPinMoveJerk", liftPinMoveJerk);
      liftPinFullUpPosition = section.GetValue("LiftPinFullUpPosition", liftPinFullUpPosition);

      liftPinPartialUpPosition = section.GetValue("LiftPinPartialUpPosition", liftPinPartialUpPosition);

      liftPinDownPosition = section.GetValue("LiftPinDownPosition", liftPinDownPosition);

      positionDefinesPinState = section.GetValue("PositionDefinesLiftPinState", positionDefinesPinState);
    }
    #endregion Instance Methods
  }
}
