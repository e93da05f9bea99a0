using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    /// <summary>
    /// Dual turret Objective Controller. Handles two separate turrets - a magnification
    /// side turret and a vision side turret (microscope head). Magnification side
    /// turret has an encoder.
    /// </summary>
    [ActivationFactory( "DTObjective" )]
    public class DTObjectiveController : HardwareDevice , IObjectiveController
    {
        #region private members

        private DTObjectiveTurret objectiveTurret;
        private ObjectiveList masterObjectiveList;
        private DTObjectivePositionList objectiveTable; // Data Table 
        private ReadOnlyObjectivePositionCollection readOnlyObjectiveList;
        private ObjectivePosition selectedObjective;
        private ObjectivePosition currentObjective;
        private bool turretMovedAsync;
        private ObjectiveConfiguration configuration;
        private ConfigurationSection configSection;
        private HardwareInfo hardwareInfo;
        #endregion

        #region events
        /// <summary>
        /// Occurs when [objective position changed].
        /// </summary>
        public event EventHandler<ObjectivePositionEventArgs> ObjectivePositionChanged;


        /// <summary>
        /// Occurs when [objective position changing].
        /// </summary>
        public event EventHandler ObjectivePositionChanging;


        /// <summary>
        /// Occurs when [objective at position changing].
        /// </summary>
        public event EventHandler<ObjectivePositionEventArgs> ObjectiveAtPositionChanging;


        /// <summary>
        /// Occurs when [objective at position changed].
        /// </summary>
        public event EventHandler<ObjectivePositionEventArgs> ObjectiveAtPositionChanged;

        /// <summary>
        /// Occurs when [homing started].
        /// </summary>
        public event EventHandler Homing;

        /// <summary>
        /// Occurs when [homing finished].
        /// </summary>
        public event EventHandler Homed;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DTObjectiveController"/> class.
        /// </summary>
        public DTObjectiveController()
        {
            masterObjectiveList = new ObjectiveList();
            objectiveTable = new DTObjectivePositionList();
            readOnlyObjectiveList = new ReadOnlyObjectivePositionCollection( new List<ObjectivePosition>() );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DTObjectiveController"/> class.
        /// The configuration section should look similar to the following:
        /// 
        /// <add name="Objective"
        /// typeName="DTObjective"
        /// versionString="1.0.0.0"
        /// DeviceReference="CAN5"
        /// 
        /// TurretType=
        /// "SingleObjectives"
        /// "MultipleObjectives"
        /// 
        /// NumberofPositions="5" />
        /// ObjectivesFile="MasterObjectives.xml"
        /// ZoomsFile="MasterZooms.xml"
        /// PositionsFile="MyPositions.xml"
        /// 
        /// Examples: CAN5 is in configuration file
        ///  Zoom turret is a CAN5 motor with no encoder, 5 positions = <deviceReference= "CAN5" motorized=true hasEncoder=false numPositions=5/>
        ///  Objective/vision turret is a motorized dual synch. 1 positions = <deviceReference="CAN5" motorized=true hasEncoder=false numPositions=1/>
        ///
        /// </summary>
        /// <param name="configurationSection">The configuration section.</param>
        /// <param name="hardwareInformation"></param>
        /// <param name="devices">The device collection.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if a needed argument is null.
        /// </exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public DTObjectiveController(ConfigurationSection configurationSection, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
            : this()
        {
            if( configurationSection == null )
            {
                throw new ArgumentNullException( "configurationSection", "DTObjectiveController configuration section is a null reference." );
            }

            if( devices == null )
            {
                throw new ArgumentNullException( "devices", "DTObjectiveController device collection is a null reference." );
            }


            string deviceReference = configurationSection.GetValue( "DeviceReference" );
            this.objectiveTurret = devices[deviceReference] as DTObjectiveTurret;

            if( objectiveTurret == null )
            {
                throw new ArgumentException( "DTObjectiveController invalid reference to dual turret device." );
            }

            configSection = configurationSection;
            hardwareInfo = hardwareInformation;
        }

        /// <summary>
        /// Implementation of initialization
        /// </summary>
        /// Get configuration from the motor.
        /// Load configuration settings.
        /// Try to find the objective that is coincident with the current position.
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            this.configuration = new ObjectiveConfiguration(this.objectiveTurret.TurretConfiguration);
            LoadObjectiveConfigurationFiles( configSection , hardwareInfo);
            DetectCurrentObjective();
            this.objectiveTurret.TargetPositionReached += objectiveTurret_TargetPositionReached;
        }

        /// <summary>
        /// A Data Table for the DTObjectivePosition. Supports adding columns and rows.
        /// </summary>
        /// <value>The DTObjectivePositionList object.</value>
        public DTObjectivePositionList DTObjectivePositionList
        {
            get
            {
                return objectiveTable;
            }
        }

        /// <summary>
        /// Loads the objective settings files.
        /// </summary>
        /// <param name="configurationSection">The configuration section.</param>
        /// <param name="hardwareInformation"></param>
        private void LoadObjectiveConfigurationFiles(ConfigurationSection configurationSection, HardwareInfo hardwareInformation)
        {
            string objectiveFilename = configurationSection.GetValue( "ObjectivesFile", "MasterObjectiveList.xml" );
            ObjectiveList newObjectiveList = new ObjectiveList();

            if( string.IsNullOrEmpty( objectiveFilename ) == false )
            {
                ConfigurationFilePath objectiveFilePath = new ConfigurationFilePath( false, string.Empty, hardwareInformation.ConfigurationPath, objectiveFilename );
                newObjectiveList.Load( objectiveFilePath.GetConfigurationFileFullPath() );
            }

            masterObjectiveList = newObjectiveList;

            string positionsFilename = configurationSection.GetValue( "PositionsFile", "ObjectivePositions.xml" );
            DTObjectivePositionList newPositions = new DTObjectivePositionList();

            if( string.IsNullOrEmpty( positionsFilename ) == false )
            {
                ConfigurationFilePath positionsFilePath = new ConfigurationFilePath( false, string.Empty, hardwareInformation.ConfigurationPath, positionsFilename );
                newPositions.Filename = positionsFilePath.GetConfigurationFileFullPath();
                newPositions.MasterList = masterObjectiveList.Objectives;
                newPositions.Load( positionsFilePath.GetConfigurationFileFullPath(),
                                    masterObjectiveList.Objectives );
            }

            objectiveTable = newPositions;
            SynchronizeTableWithConfiguration();
        }

        /// <summary>
        ///  Synchronize the objective position list to the configuration.
        /// </summary>
        private void SynchronizeTableWithConfiguration()
        {
            // determine number of rows in the table
            int tableSize = objectiveTable.Positions.Count;

            // remove extra rows
            for( int rowIndex = 0; rowIndex < tableSize; ++rowIndex )
            {
                var objectivePosition = objectiveTable.Positions[rowIndex] as DTObjectivePosition;

                if( objectivePosition != null && objectivePosition.TurretPosition > Configuration.NumberOfPositions )
                {
                    objectiveTable.Positions.RemoveAt( rowIndex );
                    // back up to new row
                    --rowIndex;
                    // going to remove a row
                    --tableSize;
                }
            }

            // add new rows, clear empty objectives; 
            for( int rowIndex = tableSize; rowIndex < Configuration.NumberOfPositions; ++rowIndex )
            {
                var objectivePosition = new DTObjectivePosition( masterObjectiveList.EmptyObjective );
                objectivePosition.TurretPosition = rowIndex + 1;
                objectiveTable.Positions.Add( objectivePosition );
            }

            // have to do this after else cast operator from table row to uneditable objectives will fail;
            PopulateReadOnlyObjectiveList();
        }

        /// <summary>
        /// Finds the current objective from the actual turret position.
        /// </summary>
        private void DetectCurrentObjective()
        {
            if( ( objectiveTurret != null ) && ( this.Configuration.HasEncoder != false ) )
            {
                int currentPosition = this.objectiveTurret.GetActualPosition();
                if( ( currentPosition == 0 ) && ( objectiveTurret.TurretConfiguration.IsMotorized != true ) )
                {
                    currentPosition = 1;
                }

                DTObjectivePositionCollection positions = this.objectiveTable.DualTurretObjectivePositions;
                var newCurrentObjective = positions.GetObjectivePositionByTurretPosition( currentPosition ) as DTObjectivePosition;

                if( !object.ReferenceEquals( this.currentObjective, newCurrentObjective ) )
                {
                    this.currentObjective = newCurrentObjective;
                    // Fire event
                    OnObjectivePositionChanged( new ObjectivePositionEventArgs( newCurrentObjective ) );
                }
            }
        }

        /// <summary>
        /// Rebuilds the read only objective positions.
        /// </summary>
        private void PopulateReadOnlyObjectiveList()
        {
            var newCollection = new List<ObjectivePosition>();

            foreach( DTObjectivePosition position in objectiveTable.Positions )
            {
                newCollection.Add( position );
            }

            this.readOnlyObjectiveList = new ReadOnlyObjectivePositionCollection( newCollection );
        }

        #region events

        /// <summary>
        /// Raises the <see cref="E:ObjectiveAtPositionChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ObjectivePositionEventArgs"/> instance containing the event data.</param>
        protected void OnObjectiveAtPositionChanged( ObjectivePositionEventArgs e )
        {
            if( ObjectiveAtPositionChanged != null )
            {
                ObjectiveAtPositionChanged( this, e );
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ObjectiveAtPositionChanging" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ObjectivePositionEventArgs"/> instance containing the event data.</param>
        protected void OnObjectiveAtPositionChanging( ObjectivePositionEventArgs e )
        {
            if( ObjectiveAtPositionChanging != null )
            {
                ObjectiveAtPositionChanging( this, e );
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ObjectivePositionChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ObjectivePositionEventArgs"/> instance containing the event data.</param>
        protected void OnObjectivePositionChanged( ObjectivePositionEventArgs e )
        {
            if( ObjectivePositionChanged != null )
            {
                ObjectivePositionChanged( this, e );
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ObjectivePositionChanging" /> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void OnObjectivePositionChanging( EventArgs e )
        {
            if( ObjectivePositionChanging != null )
            {
                ObjectivePositionChanging( this, e );
            }
        }

        protected void OnHomed( EventArgs e )
        {
            if( Homed != null )
            {
                Homed( this, e );
            }
        }

        protected void OnHoming( EventArgs e )
        {
            if ( Homing != null )
            {
                Homing( this, e );
            }
        }

        /// <summary>
        /// Turret Reached the target position.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void objectiveTurret_TargetPositionReached( object sender, EventArgs e )
        {
            // unknown current objective
            DetectCurrentObjective();
        }

        #endregion events

        #region IObjectiveController Members

        /// <summary>
        /// Gets the read-only list of available objectives.
        /// </summary>
        /// <value>The master objective list.</value>
        public ObjectiveCollection MasterObjectiveList
        {
            get
            {
                return masterObjectiveList.Objectives;
            }
        }

        /// <summary>
        /// Gets the read only list of objective positions.
        /// </summary>
        /// <value>The objective positions.</value>
        /// 
        public ReadOnlyObjectivePositionCollection ObjectivePositions
        {
            get
            {
                return readOnlyObjectiveList;
            }
        }

        /// <summary>
        /// Gets the list of objective positions.
        /// </summary>
        /// <value>The objective position list.</value>
        /// 
        public ObjectivePositionList ObjectivePositionList
        {
            get
            {
                return objectiveTable;
            }
        }

        /// <summary>
        /// Gets the selected ObjectivePosition.
        /// </summary>
        /// <value>The desired objective position.</value>
        public ObjectivePosition SelectedObjectivePosition
        {
            get { return selectedObjective; }
        }

        /// <summary>
        /// Gets the ObjectivePosition at the queried sensor state.
        /// Can be null if there is not an objective at that position.
        /// </summary>
        /// <value>The current objective position.</value>
        public ObjectivePosition CurrentObjectivePosition
        {
            get { return currentObjective; }
        }

        /// <summary>
        /// Gets the configuration of the objective controller.
        /// Each controller type will have it's own configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public ITurretConfiguration Configuration
        {
            get { return configuration; }
        }

        /// <summary>
        /// Gets the current value of the numerical aperture of the objective at the turret position.
        /// </summary>
        /// <value>The NA.</value>
        public double NA
        {
            get
            {
                if( currentObjective != null )
                {
                    return currentObjective.Objective.NA;
                }
                return -1.0;
            }
        }

        /// <summary>
        /// Gets the current value of the obliquity of the objective at the turret position.
        /// </summary>
        /// <value>The obliquity.</value>
        public double Obliquity
        {
            get
            {
                if( currentObjective != null )
                {
                    return currentObjective.Objective.Obliquity;
                }
                return -1.0;
            }
        }

        /// <summary>
        /// Gets the current value of the nominal magnification of the objective at the turret position.
        /// </summary>
        /// <value>The nominal magnification.</value>
        public double NominalMagnification
        {
            get
            {
                if( currentObjective != null )
                {
                    return currentObjective.Objective.NominalMagnification;
                }
                return -1.0;
            }
        }

        /// <summary>
        /// Gets the current value of the system magnification of the objective at the turret position.
        /// </summary>
        /// <value>The system magnification.</value>
        public double SystemMagnification
        {
            get
            {
                if( currentObjective != null )
                {
                    return currentObjective.Objective.NominalMagnification;
                }
                return -1.0;
            }
        }

        /// <summary>
        /// Sets the objective at a given objective position.
        /// </summary>
        /// <param name="position">The position whose objective we are to set.</param>
        /// <param name="objective">The objective to be set at the given position.</param>
        public void SetObjectiveAtPosition( ObjectivePosition position, Objective objective )
        {
            if( object.ReferenceEquals( position.Objective, objective ) == false )
            {
                OnObjectiveAtPositionChanging( new ObjectivePositionEventArgs( position ) );
                position.Objective = objective;
                OnObjectiveAtPositionChanged( new ObjectivePositionEventArgs( position ) );
            }
        }

        /// <summary>
        /// Move the objective controller to a new position.
        /// </summary>
        /// <param name="position">The absolute position to go to.</param>
        public void Move( ObjectivePosition position )
        {
            if( position == null )
            {
                throw new ArgumentNullException( "position", "Error moving to objective position, position is a null reference." );
            }

            // shortcut redundant move commands
            if( object.ReferenceEquals( currentObjective, position ) == false )
            {
                OnObjectivePositionChanging( EventArgs.Empty );
                var objPos = position as DTObjectivePosition;
                if( objPos != null )
                {
                    if( objectiveTurret.TurretConfiguration.IsMotorized )
                    {
                        this.objectiveTurret.Move( objPos.TurretPosition );
                    }
                    else
                    {
                        currentObjective = objPos;
                        OnObjectivePositionChanged( new ObjectivePositionEventArgs( objPos ) );
                    }
                }
            }
        }

        /// <summary>
        /// Start an Asynchronous move to the desired position.
        /// </summary>
        /// <param name="position">The absolute position to go to.</param>
        /// <param name="callback">Callback that is issued when complete</param>
        /// <param name="asyncState">Object to pass to Callback</param>
        /// <returns>The task-specific id of this asynchronous operation</returns>
        public IAsyncResult BeginMove( ObjectivePosition position, AsyncCallback callback, object asyncState )
        {
            AsyncResult asyncResult;

            // shortcut redundant move commands
            if( object.ReferenceEquals( currentObjective, position ) == false )
            {
                OnObjectivePositionChanging( EventArgs.Empty );
                selectedObjective = position;
                var objPos = position as DTObjectivePosition;
                if( objPos != null && objectiveTurret.TurretConfiguration.IsMotorized )
                {
                    turretMovedAsync = true;
                    return objectiveTurret.BeginMove( objPos.TurretPosition, callback, asyncState );
                }
                else if( objPos != null )
                {
                    currentObjective = objPos;
                    OnObjectivePositionChanged( new ObjectivePositionEventArgs( objPos ) );
                }
            }

            asyncResult = new AsyncResult( callback, asyncState );
            asyncResult.SetAsCompleted( null, true );
            return asyncResult;
        }

        /// <summary>
        /// End an asynchronous operation to the desired position.
        /// </summary>
        /// <param name="asyncResult"> The place for result </param>
        public void EndMove( IAsyncResult asyncResult )
        {
            var asynResult = (AsyncResult)asyncResult;
            if( turretMovedAsync )
            {
                turretMovedAsync = false;
                objectiveTurret.EndMove( asyncResult );
            }
            else
            {
                asynResult.EndInvoke();
            }
        }

        #endregion IObjectiveController Members

        private class ObjectiveConfiguration : ITurretConfiguration
        {
            private TurretConfiguration configuration;

            public ObjectiveConfiguration(TurretConfiguration configuration)
            {
                this.configuration = configuration;
            }

            #region ITurretConfiguration Members

            /// <summary>
            /// If this turret is either an objective or
            /// a zoom turret where there is motion the return value is true.
            /// The set position performs an asynchronous move in this case.
            /// If the turret is either objective or a zoom turret
            /// with no encoder - cannot determine current position and target position -
            /// the motion is not motorized. The set position writes the current value
            /// and updates the setting. It performs an synchronous move in this case.
            /// </summary>
            public bool IsMotorized
            {
                get { return configuration.IsMotorized; }
            }

            /// <summary>
            /// if IsMotorized is false - ie a vision or collimation turret - number of positions
            /// is the number of discrete combinations the Cube has.
            /// If IsMotorized and HasEncoder is false - Number of positions is given by the configuration.
            /// If IsMotorized is true and Has Encoder is true it is the number of steps from homed fiducial
            /// to homed fiducial.
            /// </summary>
            public Int32 NumberOfPositions
            {
                get { return configuration.Positions; }
            }

            /// <summary>
            /// Gets a value indicating whether encoder is used to read current and target position in steps.
            /// If this turret is an objective turret where there is movement and an encoder
            /// the return value is true.
            /// Current and target position values are in steps.
            /// If this turret is an objective or zoom turret
            /// with no encoder - cannot determine current position and target position.
            /// Since this means motion is not motorized, Current and target position values are relative.
            /// Values for current and target position are a percent value.
            /// </summary>
            public bool HasEncoder
            {
                get 
                { 
                    if (IsMotorized)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            #endregion
        }
    }
}
