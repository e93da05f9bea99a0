/*
 * Zoom controller for a turret that has one fixed, manually set position. The configuration
 * constructor loads a master list of zoom positions from a file, picks one by id as the current
 * zoom, and exposes a one-entry read-only list holding it; nothing changes that choice afterwards.
 * Lock and unlock are no-ops, the lock flag is always false, and Home and the Move methods throw
 * NotImplementedException. Both magnification getters return -1 when no current zoom is set.
 */
using System;
using System.Collections.Generic;

using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    /// <summary>
    /// Represents a manual positioning turret that has one commanded position.
    /// </summary>
    [ActivationFactory("DTSinglePositionManualZoom", false)]
    public class SinglePositionManualZoomController : HardwareDevice, IZoomController
    {
        #region Fields

        /// <summary>
        /// Master Zoom list.
        /// </summary>
        private DTZoomPositionCollection masterZoomList;

        /// <summary>
        /// ZoomPositions list.
        /// </summary>
        private ReadOnlyZoomPositionCollection readOnlyZoomList;

        /// <summary>
        /// This is the current zoom that will be shown.
        /// </summary>
        private ZoomPosition currentZoom;

        /// <summary>
        /// Configuration.
        /// </summary>
        private SinglePositionManualTurretConfiguration configuration;

        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor that will initialize any settings and data to 
        /// default no-action values.
        /// </summary>
        public SinglePositionManualZoomController()
        {
            // currentZoom stays null, so both magnifications report -1 and the position list is
            // empty.
            this.masterZoomList = new DTZoomPositionCollection();
            readOnlyZoomList = new ReadOnlyZoomPositionCollection(new System.Collections.Generic.List<ZoomPosition>());
            this.configuration = new SinglePositionManualTurretConfiguration();
        }

        /// <summary>
        /// Constructor that will parse the configuration section to setup hardware for operation.
        /// </summary>
        /// <param name="configSection">Any configuration that is required for this controller.</param>
        /// <param name="hardwareInformation">Hardware information of instrument specific properties and paths.</param>
        /// <param name="devices">Hardware device interface.</param>
        public SinglePositionManualZoomController(ConfigurationSection configSection, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
            : this()
        {
            if (configSection == null)
            {
                throw new ArgumentNullException("configSection", "SinglePositionManualZoomController configuration section is a null reference.");
            }
            // Falls back to the master zoom list file when there is no ConfigFile key; an empty
            // value skips the file load.
            string masterZoomFileName = configSection.GetValue("ConfigFile", "MasterZoomTubeList.xml");

            DTZoomPositionList masterList = new DTZoomPositionList();
            if(!String.IsNullOrEmpty(masterZoomFileName))
            {
                // The file path is built from hardwareInformation.ConfigurationPath, the only use
                // of hardwareInformation in this class.
                var configurationFilePath = 
                    new ConfigurationFilePath(false, string.Empty, hardwareInformation.ConfigurationPath, masterZoomFileName);
                masterList.Load(configurationFilePath.GetConfigurationFileFullPath());
            }

            this.masterZoomList = masterList.Positions;
            // The position id comes from PositionID, with "15" as the default; the lookup's result
            // is stored as returned, and the list below holds that same value.
            this.currentZoom = masterZoomList.GetZoomPositionById(configSection.GetValue("PositionID", "15"));

            // ZoomPositions reports this single-entry list, so clients see exactly one choice.
            System.Collections.Generic.List<ZoomPosition> zoomList = new System.Collections.Generic.List<ZoomPosition>();
            zoomList.Add(currentZoom);
            readOnlyZoomList = new ReadOnlyZoomPositionCollection(zoomList);

            this.configuration = new SinglePositionManualTurretConfiguration();
        }
        #endregion

        #region Methods
        public void LockZoom()
        {
            //Do nothing
        }

        public void UnlockZoom()
        {
            //Do nothing
        }
        #endregion

        #region Properties
        public bool IsZoomLocked
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region IZoomController Members

        /// <summary>
        /// Exposes the full loaded list, while ZoomPositions holds only the current entry.
        /// </summary>
        public ZoomPositionCollection MasterZoomList
        {
            get { return masterZoomList; }
        }

        public ReadOnlyZoomPositionCollection ZoomPositions
        {
            get { return readOnlyZoomList; }
        }

        /// <summary>
        /// Same value as CurrentZoomPosition, because no move can take place.
        /// </summary>
        public ZoomPosition SelectedZoomPosition
        {
            get { return currentZoom; }
        }

        public ZoomPosition CurrentZoomPosition
        {
            get { return currentZoom; }
        }

        public ITurretConfiguration Configuration
        {
            get { return configuration; }
        }

        public double NominalMagnification
        {
            get
            {
                // -1 is returned when no position is set, for example after the parameterless
                // constructor.
                double magnification = -1;
                if (currentZoom != null)
                {
                    magnification = currentZoom.NominalMagnification;
                }
                return magnification;
            }
        }

        public double SystemMagnification
        {
            get
            {
                double magnification = -1;
                if (currentZoom != null)
                {
                    magnification = currentZoom.SystemMagnification;
                }
                return magnification;
            }
        }

        /// <summary>
        /// Each On method raises its event only when a handler is attached, so no null delegate is
        /// invoked.
        /// </summary>
        protected void OnZoomAtPositionChanged(EventArgs e)
        {
            if (ZoomAtPositionChanged != null)
            {
                ZoomAtPositionChanged(this, e);
            }
        }

        protected void OnZoomAtPositionChanging(EventArgs e)
        {
            if (ZoomAtPositionChanging != null)
            {
                ZoomAtPositionChanging(this, e);
            }
        }

        protected void OnZoomPositionChanged(ZoomPositionChangedEventArgs e)
        {
            if (ZoomPositionChanged != null)
            {
                ZoomPositionChanged(this, e);
            }
        }

        protected void OnZoomPositionChanging(EventArgs e)
        {
            if (ZoomPositionChanging != null)
            {
                ZoomPositionChanging(this, e);
            }
        }

        protected void OnHomed(EventArgs e)
        {
            if (Homed != null)
            {
                Homed(this, e);
            }
        }

        protected void OnHoming(EventArgs e)
        {
            if (Homing != null)
            {
                Homing(this, e);
            }
        }

        public event EventHandler<ZoomPositionChangedEventArgs> ZoomPositionChanged;

        public event EventHandler ZoomPositionChanging;

        public event EventHandler ZoomAtPositionChanging;

        public event EventHandler ZoomAtPositionChanged;

        public event EventHandler Homing;

        public event EventHandler Homed;

        /// <summary>
        /// Homing throws instead of being ignored, unlike LockZoom and UnlockZoom.
        /// </summary>
        public void Home()
        {
            throw new NotImplementedException("Homing is not supported with a single position manual zoom tube.");
        }

        public void Move(ZoomPosition position)
        {
            throw new NotImplementedException("Moving is not supported with a single position manual zoom tube.");
        }

        /// <summary>
        /// The asynchronous pair throws before any IAsyncResult exists, so the callback is never
        /// invoked.
        /// </summary>
        public IAsyncResult BeginMove(ZoomPosition position, AsyncCallback callback, object asyncState)
        {
            throw new NotImplementedException("Moving is not supported with a single position manual zoom tube.");
        }

        public void EndMove(IAsyncResult asyncResult)
        {
            throw new NotImplementedException("Moving is not supported with a single position manual zoom tube.");
        }
        #endregion
    }
}
