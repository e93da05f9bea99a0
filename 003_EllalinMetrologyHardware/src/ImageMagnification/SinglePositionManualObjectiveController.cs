/*
 * Presents a turret with exactly one objective position through IObjectiveController. The factory
 * constructor keeps the configuration section and the hardware information.
 * InitializeImplementation then creates a default turret configuration, loads the objective
 * catalog and the position list from configuration files, and builds a read-only snapshot of the
 * positions. Every current-objective query answers from the first position in that snapshot and
 * returns -1.0 or null when it is empty. Setting the objective at a position raises the changing
 * and changed events, while Move, BeginMove and EndMove always throw NotSupportedException.
 */
namespace Ellalin.Metrology.Hardware.ImageMagnification
{    
    using System;
    using System.Collections.Generic;

    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces.Component;
    using Ellalin.Metrology.Motion;

    [ActivationFactory("SinglePositionManualObjective", false )]
    public class SinglePositionManualObjectiveController :  HardwareDevice, IObjectiveController
    {
        #region Data Members

        /// <summary>
        /// Catalog of known objectives. It starts empty and is replaced as a whole once the
        /// objectives file has loaded.
        /// </summary>
        private ObjectiveList                       m_MasterObjectiveList;

        /// <summary>
        /// Snapshot built after loading. It stays null until InitializeImplementation runs, so
        /// before then ObjectivePositions returns null and SelectedObjectivePosition throws
        /// NullReferenceException.
        /// </summary>
        private ReadOnlyObjectivePositionCollection m_ReadOnlyObjectiveList;

        /// <summary>
        /// Positions loaded from the positions file and resolved against the catalog. The snapshot
        /// holds these same position objects.
        /// </summary>
        private ObjectivePositionList               m_PositionList;
        /// <summary>
        /// Created fresh with default values on every initialization. Nothing in this class reads
        /// settings into it.
        /// </summary>
        private SinglePositionManualTurretConfiguration m_Configuration;
        /// <summary>
        /// Kept from the factory constructor so that the file names are read at initialization
        /// rather than at construction.
        /// </summary>
        private ConfigurationSection                m_ConfigSection;
        private HardwareInfo                        m_HardwareInfo;
        #endregion Data Members

        #region Object & Object Factory Management

        /// <summary>
        /// Initializes a new instance of the <see cref="SinglePositionManualObjectiveController"/> class.
        /// </summary>
        public SinglePositionManualObjectiveController()
        {
            // Gives even the parameterless path a catalog object, so MasterObjectiveList does not
            // dereference a null field before initialization.
            m_MasterObjectiveList = new ObjectiveList();
        }

        /// <summary>
        /// Constructor used by the <see cref="ActivationFactory"/>.
        /// </summary>
        /// <param name="configurationSection">The interferometer configuration section.</param>
        /// <param name="hardwareInformation">The hardware information.</param>
        /// <param name="devices">The list of additional hardware devices this device requires.</param>
        public SinglePositionManualObjectiveController( ConfigurationSection configurationSection, HardwareInfo hardwareInformation, HardwareDeviceCollection devices )
            : this()
        {
            #region Guard
            // Only the section is checked. hardwareInformation is stored as given and is
            // dereferenced at initialization whenever a file name is configured.
            if ( configurationSection == null )
                throw new ArgumentNullException( "configurationSection", "SinglePositionManualObjectiveController configuration section is a null reference.");
            #endregion Guard

            this.m_ConfigSection = configurationSection;
            this.m_HardwareInfo = hardwareInformation;

        }
        #endregion Object & Object Factory Management

        #region IHardwareDevice Overrides
        //---------------------------------------------------------------------
        /// <summary>
        /// Initializes the implementation.
        /// </summary>
        //---------------------------------------------------------------------
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();

            this.m_Configuration = new SinglePositionManualTurretConfiguration();

            // Reading files here rather than in the constructor means nothing touches the disk
            // until the device is initialized. Any exception from the loaders propagates out of
            // this method.
            LoadObjectiveConfigurationFiles( this.m_ConfigSection, this.m_HardwareInfo );

        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises ObjectiveAtPositionChanged with this controller as the sender, and only when at
        /// least one handler is attached. The other On methods below follow the same pattern for
        /// their own events.
        /// </summary>
        protected void OnObjectiveAtPositionChanged( ObjectivePositionEventArgs e )
        {
            if ( ObjectiveAtPositionChanged != null )
            {
                ObjectiveAtPositionChanged( this, e );
            }
        }

        protected void OnObjectiveAtPositionChanging( ObjectivePositionEventArgs e )
        {
            if ( ObjectiveAtPositionChanging != null )
            {
                ObjectiveAtPositionChanging( this, e );
            }
        }

        protected void OnObjectivePositionChanged( ObjectivePositionEventArgs e )
        {
            if ( ObjectivePositionChanged != null )
            {
                ObjectivePositionChanged( this, e );
            }
        }

        /// <summary>
        /// Takes plain EventArgs because ObjectivePositionChanging is declared as a non-generic
        /// EventHandler, unlike the events that carry a position.
        /// </summary>
        protected void OnObjectivePositionChanging( EventArgs e )
        {
            if ( ObjectivePositionChanging != null )
            {
                ObjectivePositionChanging( this, e );
            }
        }

        protected void OnHomed( EventArgs e )
        {
            if ( Homed != null )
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
        #endregion Protected Methods

        #region Internal Methods
        //---------------------------------------------------------------------
        /// <summary>
        /// Loads an objective configuration file.
        /// </summary>
        /// <param name="configurationSection">The configuration section.</param>
        /// <param name="hardwareInformation">The hardware information.</param>
        //---------------------------------------------------------------------
        private void LoadObjectiveConfigurationFiles( ConfigurationSection configurationSection, HardwareInfo hardwareInformation )
        {
            // Load the Master Objective List.
            string fileName = configurationSection.GetValue( "ObjectivesFile", "MasterObjectiveList.xml" );
            // Falls back to "MasterObjectiveList.xml" when the section has no ObjectivesFile
            // value. An empty value skips loading and leaves an empty catalog. The name is
            // resolved through ConfigurationFilePath together with
            // hardwareInformation.ConfigurationPath.
            ObjectiveList masterList = new ObjectiveList();
            if ( !string.IsNullOrEmpty( fileName ) )
            {
                ConfigurationFilePath filePath = new ConfigurationFilePath( false, string.Empty, hardwareInformation.ConfigurationPath, fileName );
                masterList.Load( filePath.GetConfigurationFileFullPath() );
            }

            // The field is replaced only after Load returns, so a load that throws leaves the
            // previous catalog in place.
            m_MasterObjectiveList = masterList;

            // Load the Objective Positions.
            fileName = configurationSection.GetValue( "PositionsFile", "ObjectivePositions.xml" );
            // The catalog must already be assigned, because the positions are loaded against
            // m_MasterObjectiveList.Objectives. With the default settings the positions come from
            // "ObjectivePositions.xml", and an empty PositionsFile value leaves an empty position
            // list.
            ObjectivePositionList positionList = new ObjectivePositionList();
            if ( !string.IsNullOrEmpty( fileName ) )
            {
                ConfigurationFilePath filePath = new ConfigurationFilePath( false, string.Empty, hardwareInformation.ConfigurationPath, fileName );
                // Filename and MasterList are set on the list as well as passed to Load, so the
                // list object keeps its source path and catalog after loading.
                positionList.Filename = filePath.GetConfigurationFileFullPath();
                positionList.MasterList = m_MasterObjectiveList.Objectives;
                positionList.Load( filePath.GetConfigurationFileFullPath(), m_MasterObjectiveList.Objectives );
            }

            // The snapshot has to be rebuilt after the list is replaced. Otherwise every position
            // query keeps answering from the old list.
            m_PositionList = positionList;
            PopulateReadOnlyObjectiveList();
        }

        /// <summary>
        /// This method populates the Read Only Objective collection with the current objective positions.
        /// </summary>
        private void PopulateReadOnlyObjectiveList()
        {
            // Copies the current positions into a new list, so positions later added to or removed
            // from ObjectivePositionList are not seen through ObjectivePositions until this runs
            // again. The position objects themselves are shared, so an objective set on one is
            // visible through both.
            List<ObjectivePosition> objectivePositions = new List<ObjectivePosition>();

            foreach( ObjectivePosition position in this.ObjectivePositionList.Positions )
            {
                objectivePositions.Add( position );
            }

            m_ReadOnlyObjectiveList = new ReadOnlyObjectivePositionCollection( objectivePositions );
        }
        #endregion Internal Methods

        #region IObjectiveController Properties
        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the master objective list.
        /// </summary>
        /// <remarks>
        /// The master objective list contains the catalog of known objectives.
        /// The list is read in from a file, but technically could be generated
        /// on the fly.
        /// </remarks>
        //---------------------------------------------------------------------
        public ObjectiveCollection MasterObjectiveList
        {
            get { return m_MasterObjectiveList.Objectives; }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the read only list of objective positions.
        /// </summary>
        //---------------------------------------------------------------------
        public ReadOnlyObjectivePositionCollection ObjectivePositions
        {
            get { return m_ReadOnlyObjectiveList; }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the objective position list.
        /// </summary>
        //---------------------------------------------------------------------
        public ObjectivePositionList ObjectivePositionList
        {
            get { return m_PositionList; }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the selected objective position.
        /// </summary>
        //---------------------------------------------------------------------
        public ObjectivePosition SelectedObjectivePosition
        {
            // The single position is always the first entry of the snapshot. An empty snapshot
            // gives null, and a null snapshot before initialization throws.
            get
            {
                if ( this.ObjectivePositions.Count > 0 )
                {
                    return this.ObjectivePositions[0];
                }

                return null;
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the current objective position.
        /// </summary>
        //---------------------------------------------------------------------
        public ObjectivePosition CurrentObjectivePosition
        {
            // Always the same as SelectedObjectivePosition, because nothing in this class changes
            // which position is selected.
            get
            {
                return SelectedObjectivePosition;
            }
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the turret configuration.
        /// </summary>
        //---------------------------------------------------------------------
        public ITurretConfiguration Configuration
        {
            get { return m_Configuration; }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the NA of the current objective.
        /// </summary>
        //---------------------------------------------------------------------
        public double NA
        {
            // Returns -1.0 when there is no position, so callers must read a negative value as "no
            // objective" rather than as an aperture. A position whose Objective is null throws
            // NullReferenceException.
            get
            {
                if ( this.CurrentObjectivePosition != null )
                {
                    return this.CurrentObjectivePosition.Objective.NA;
                }

                return -1.0;
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the Obliquity of the current objective.
        /// </summary>
        //---------------------------------------------------------------------
        public double Obliquity
        {
            // Uses the same -1.0 result as NA when no position exists.
            get
            {
                if ( this.CurrentObjectivePosition != null )
                {
                    return this.CurrentObjectivePosition.Objective.Obliquity;
                }

                return -1.0;
            }
        }

        //---------------------------------------------------------------------
		/// <summary>
        /// Gets the nominal magnification of the current objective.
        /// </summary>
		/// <remarks>
		/// This method will return the magnification based upon the objective only.
		/// </remarks>
        //---------------------------------------------------------------------
		public double NominalMagnification
        {
            // Uses the same -1.0 result as NA when no position exists.
            get
            {
                if ( this.CurrentObjectivePosition != null )
                {
                    return this.CurrentObjectivePosition.Objective.NominalMagnification;
                }

                return -1.0;
            }
        }

        //---------------------------------------------------------------------
		/// <summary>
        /// Gets the system magnification of the current objective.
        /// </summary>
        //---------------------------------------------------------------------
		public double SystemMagnification
        {
            get
            {
                if ( this.CurrentObjectivePosition != null )
                {
                    return this.CurrentObjectivePosition.Objective.NominalMagnification;
                }

                return -1.0;
            }
        }
        #endregion Interferometer Objective Positioner Properties

        #region IObjectiveController Methods
        //---------------------------------------------------------------------
        /// <summary>
        /// Sets the objective at a position.
        /// </summary>
        /// <param name="position">
        ///     The position to set the objective.
        /// </param>
        /// <param name="objective">
        ///     The objective to set at the position.
        /// </param>
        ///<remarks> 
        /// The method sets the objective at the position.
        /// This method fires the following events:
        /// (OnObjectiveAtPositionChanging, OnObjectiveAtPositionChanged).
        /// If the new objective is the same as the old, no events are fired.
        /// </remarks>
        //---------------------------------------------------------------------
        public void SetObjectiveAtPosition( ObjectivePosition position, Objective objective )
        {
            // Compares with !=, so when the position already holds this objective nothing is
            // assigned and no event is raised. Otherwise ObjectiveAtPositionChanging is raised
            // before the assignment, while handlers still see the old objective on the position.
            // ObjectiveAtPositionChanged is raised after it, when they see the new one, and both
            // events wrap the same position object. A null position throws NullReferenceException
            // before either event.
            if ( position.Objective != objective )
            {
                this.OnObjectiveAtPositionChanging( new ObjectivePositionEventArgs( position ) );
                position.Objective = objective;
                this.OnObjectiveAtPositionChanged( new ObjectivePositionEventArgs( position ) );
            }
        }

        /// <summary>
        /// All three move methods always throw NotSupportedException, so callers cannot change the
        /// one position through this controller.
        /// </summary>
        public void Move( ObjectivePosition position )
        {
            throw new NotSupportedException();
        }

        public IAsyncResult BeginMove( ObjectivePosition position, AsyncCallback callback, object asyncState )
        {
            throw new NotSupportedException();
        }

        public void EndMove( IAsyncResult asyncResult )
        {
            throw new NotSupportedException(); 
        }         
        #endregion

        #region Event Definitions

        //---------------------------------------------------------------------
        /// <summary>
        ///     Occurs after the selected objective position is changed.
        /// </summary>
        //---------------------------------------------------------------------
        public event EventHandler<ObjectivePositionEventArgs> ObjectivePositionChanged;

        //---------------------------------------------------------------------
        /// <summary>
        ///     Occurs after the selected objective position is changing.
        /// </summary>
        //---------------------------------------------------------------------
        public event EventHandler             ObjectivePositionChanging;

        //---------------------------------------------------------------------
        /// <summary>
        /// Occurs after the objective at a position is changing.
        /// </summary>
        //---------------------------------------------------------------------
        public event EventHandler<ObjectivePositionEventArgs> ObjectiveAtPositionChanging;

        //---------------------------------------------------------------------
        /// <summary>
        /// Occurs after the objective at a position has been changed.
        /// </summary>
        //---------------------------------------------------------------------
        public event EventHandler<ObjectivePositionEventArgs> ObjectiveAtPositionChanged;
        
        //---------------------------------------------------------------------
        /// <summary>
        /// Occurs prior sending the home command to the objective.
        /// </summary>
        //---------------------------------------------------------------------
        public event EventHandler Homing;

        //---------------------------------------------------------------------
        /// <summary>
        /// Occurs when the objective has finished homing.
        /// </summary>
        //---------------------------------------------------------------------
        public event EventHandler Homed;
        #endregion Event Definitions        
    }
}
