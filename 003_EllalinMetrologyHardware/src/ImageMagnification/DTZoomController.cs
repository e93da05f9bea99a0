/*
 * Drives a zoom built from tubes on a dual turret, where each zoom position in the master list
 * carries the turret encoder value it sits at. The constructor finds the turret in the device
 * collection and loads the position list from a file. InitializeImplementation has to run before
 * any move: it wraps the turret configuration and hooks the turret's move events. A move sends the
 * chosen position's encoder value to the turret. After EndMove, and whenever the turret reports
 * reaching its target, the actual turret position is looked up in the master list to set the
 * current zoom, and ZoomPositionChanged is raised if it changed. The lock members do nothing and
 * always report the zoom as unlocked.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    /// <summary>
    /// Dual turret zoom controller: the zoom turret holds the zoom tubes of the master zoom list,
    /// each at the turret position its encoder reports (the position's encoder value).
    /// </summary>
    [ActivationFactory("DTZoom")]
    public class DTZoomController : HardwareDevice, IZoomController
    {
        #region Fields
        private static readonly ILog log = LogManager.GetLogger(typeof(DTZoomController));
        /// <summary>
        /// Only the configuration constructor sets the turret; after the parameterless constructor
        /// it stays null, which ShutdownImplementation checks for.
        /// </summary>
        private DTZoomTurret zoomTurret;
        private DTZoomPositionCollection masterZoomList;
        /// <summary>
        /// Built from a new list holding the same position objects as masterZoomList at
        /// construction time; ZoomPositions hands this out instead of the master list.
        /// </summary>
        private ReadOnlyZoomPositionCollection readOnlyZoomList;
        /// <summary>
        /// The position last asked for in BeginMove. It is set before the turret starts, so it can
        /// differ from currentZoom while the turret moves or if the move fails.
        /// </summary>
        private ZoomPosition selectedZoom;
        /// <summary>
        /// The master entry at the turret's actual encoder value; null when that value matches no
        /// entry.
        /// </summary>
        private ZoomPosition currentZoom;
        private ZoomConfiguration configuration;
        #endregion

        #region Constructor
        /// <summary>
        /// Leaves both lists empty and no turret; the configuration constructor chains here first
        /// so the fields are never null.
        /// </summary>
        public DTZoomController()
        {
            this.masterZoomList = new DTZoomPositionCollection();
            this.readOnlyZoomList = new ReadOnlyZoomPositionCollection(new List<ZoomPosition>());
        }

        /// <summary>
        /// Creates the controller on the zoom turret named by DeviceReference, with the zoom
        /// positions of the file named by ConfigFile.
        /// </summary>
        public DTZoomController(ConfigurationSection configSection, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
            : this()
        {
            if (configSection == null)
            {
                throw new ArgumentNullException("configSection", "DTZoomController configuration section is a null reference.");
            }
            if (devices == null)
            {
                throw new ArgumentNullException("devices", "DTZoomController device collection is a null reference.");
            }
            string deviceReference = configSection.GetValue("DeviceReference");
            // When the referenced device is not a DTZoomTurret the cast gives null and
            // construction fails below.
            this.zoomTurret = devices[deviceReference] as DTZoomTurret;
            if (this.zoomTurret == null)
            {
                throw new ArgumentException("DTZoomController invalid reference to dual turret device.");
            }
            // The default name is used only when ConfigFile is absent; a configured empty value
            // skips loading, and the master list stays empty.
            string masterZoomFileName = configSection.GetValue("ConfigFile", "MasterZoomTubeList.xml");
            DTZoomPositionList masterList = new DTZoomPositionList();
            if (!String.IsNullOrEmpty(masterZoomFileName))
            {
                var configurationFilePath = new ConfigurationFilePath(false, string.Empty, hardwareInformation.ConfigurationPath, masterZoomFileName);
                masterList.Load(configurationFilePath.GetConfigurationFileFullPath());
            }
            // Replaces the empty collection from the parameterless constructor with the loaded
            // positions, or with an empty list when no file was named.
            this.masterZoomList = masterList.Positions;
            // Copies the entries into a List<ZoomPosition>, the type the read-only collection is
            // built from.
            List<ZoomPosition> zoomList = new List<ZoomPosition>();
            foreach (ZoomPosition position in this.masterZoomList)
            {
                zoomList.Add(position);
            }
            this.readOnlyZoomList = new ReadOnlyZoomPositionCollection(zoomList);
        }
        #endregion

        #region HardwareDevice
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            this.configuration = new ZoomConfiguration(this.zoomTurret.TurretConfiguration);
            // These handlers are removed again in ShutdownImplementation, so repeated initialize
            // and shutdown cycles do not stack subscriptions.
            this.zoomTurret.MoveStart += this.zoomTurret_MoveStart;
            this.zoomTurret.TargetPositionReached += this.zoomTurret_TargetPositionReached;
            // currentZoom starts null, so ZoomPositionChanged fires here only when the turret
            // already stands at a listed encoder value, and that happens before the state becomes
            // Ready.
            DetectCurrentZoom();
            SetHardwareDeviceState(HardwareDeviceState.Ready);
        }

        protected override void ShutdownImplementation()
        {
            // Guards the parameterless-constructor case, where no turret was ever attached.
            if (this.zoomTurret != null)
            {
                this.zoomTurret.MoveStart -= this.zoomTurret_MoveStart;
                this.zoomTurret.TargetPositionReached -= this.zoomTurret_TargetPositionReached;
            }
            base.ShutdownImplementation();
        }
        #endregion

        #region IZoomController Members
        /// <summary>
        /// The turret has no lock: nothing to do.
        /// </summary>
        public void LockZoom()
        {
        }

        public void UnlockZoom()
        {
        }

        public bool IsZoomLocked
        {
            get { return false; }
        }

        public ZoomPositionCollection MasterZoomList
        {
            get { return this.masterZoomList; }
        }

        public ReadOnlyZoomPositionCollection ZoomPositions
        {
            get { return this.readOnlyZoomList; }
        }

        public ZoomPosition SelectedZoomPosition
        {
            get { return this.selectedZoom; }
        }

        public ZoomPosition CurrentZoomPosition
        {
            get { return this.currentZoom; }
        }

        public ITurretConfiguration Configuration
        {
            get { return this.configuration; }
        }

        public double NominalMagnification
        {
            // Returns -1.0 as a sentinel when the turret stands at no listed position.
            get { return this.currentZoom != null ? this.currentZoom.NominalMagnification : -1.0; }
        }

        public double SystemMagnification
        {
            get { return this.currentZoom != null ? this.currentZoom.SystemMagnification : -1.0; }
        }

        /// <summary>
        /// Homing is raised before the synchronous turret homing and Homed after it; if the turret
        /// throws, Homed is not raised.
        /// </summary>
        public void Home()
        {
            OnHoming(EventArgs.Empty);
            this.zoomTurret.Home();
            OnHomed(EventArgs.Empty);
        }

        public void Move(ZoomPosition position)
        {
            // A blocking move: EndMove waits on the turret's result and then refreshes the current
            // zoom.
            EndMove(BeginMove(position, null, null));
        }

        public IAsyncResult BeginMove(ZoomPosition position, AsyncCallback callback, object asyncState)
        {
            if (position == null)
            {
                throw new ArgumentNullException("position", "Error moving to zoom position, position is a null reference.");
            }
            // Only a DTZoomPosition carries the encoder value the turret needs; any other
            // ZoomPosition type is rejected.
            DTZoomPosition dtPosition = position as DTZoomPosition;
            if (dtPosition == null)
            {
                throw new ArgumentException("The zoom position is not a position of this zoom.", "position");
            }
            this.selectedZoom = dtPosition;
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Moving zoom to {0} at turret position {1}.", dtPosition, dtPosition.EncoderValue);
            }
            // The turret is given the encoder value as its target, e.g. a position with
            // EncoderValue 3 moves the turret to its position 3.
            return this.zoomTurret.BeginMove(dtPosition.EncoderValue, callback, asyncState);
        }

        public void EndMove(IAsyncResult asyncResult)
        {
            // The turret move is completed first, so the position read in DetectCurrentZoom is the
            // one the turret ended at.
            this.zoomTurret.EndMove(asyncResult);
            // If TargetPositionReached has already updated currentZoom to the same object, the
            // reference check finds no change and no second event is raised.
            DetectCurrentZoom();
        }

        public event EventHandler<ZoomPositionChangedEventArgs> ZoomPositionChanged;
        public event EventHandler ZoomPositionChanging;
        public event EventHandler ZoomAtPositionChanging;
        public event EventHandler ZoomAtPositionChanged;
        public event EventHandler Homing;
        public event EventHandler Homed;
        #endregion

        #region Private
        private void DetectCurrentZoom()
        {
            // The turret's actual position is matched against the encoder values in the master
            // list; a value with no entry gives null, and listeners then receive a null position.
            ZoomPosition newCurrentZoom = this.masterZoomList.GetZoomPositionByEncoderValue(this.zoomTurret.GetActualPosition());
            // Compares references, so the event fires only when the matched entry object changes.
            if (!ReferenceEquals(this.currentZoom, newCurrentZoom))
            {
                this.currentZoom = newCurrentZoom;
                if (this.ZoomPositionChanged != null)
                {
                    this.ZoomPositionChanged(this, new ZoomPositionChangedEventArgs(newCurrentZoom));
                }
            }
        }

        /// <summary>
        /// Forwards the turret's move start to subscribers as ZoomPositionChanging, with the
        /// turret's event arguments.
        /// </summary>
        private void zoomTurret_MoveStart(object sender, EventArgs e)
        {
            if (this.ZoomPositionChanging != null)
            {
                this.ZoomPositionChanging(this, e);
            }
        }

        private void zoomTurret_TargetPositionReached(object sender, EventArgs e)
        {
            DetectCurrentZoom();
        }

        private void OnHoming(EventArgs e)
        {
            if (this.Homing != null)
            {
                this.Homing(this, e);
            }
        }

        private void OnHomed(EventArgs e)
        {
            if (this.Homed != null)
            {
                this.Homed(this, e);
            }
        }

        /// <summary>
        /// Adapts the turret's TurretConfiguration to the ITurretConfiguration that the
        /// Configuration property exposes.
        /// </summary>
        private class ZoomConfiguration : ITurretConfiguration
        {
            private readonly TurretConfiguration configuration;

            public ZoomConfiguration(TurretConfiguration configuration)
            {
                this.configuration = configuration;
            }

            public bool IsMotorized
            {
                get { return this.configuration.IsMotorized; }
            }

            public int NumberOfPositions
            {
                // The count of turret positions comes from the turret configuration, not from the
                // number of entries in the master zoom list.
                get { return this.configuration.Positions; }
            }

            public bool HasEncoder
            {
                get { return this.configuration.IsMotorized; }
            }
        }
        #endregion
    }
}
