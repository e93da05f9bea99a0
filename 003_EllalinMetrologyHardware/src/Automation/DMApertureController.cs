/*
 * Drives a dual-motor stepper between aperture stops loaded from an XML configuration file, and
 * reports which stop the motor is on. The constructor resolves the motor driver from the device
 * collection and loads the stop list. Initialization then reads the motor position to find the
 * current stop and subscribes to the driver's move events. A move start clears the current
 * aperture, and a move completion detects it again by an exact encoder-count match, raising
 * ApertureChanged when the result differs. Move and BeginMove/EndMove send a stop's target
 * position to the driver, and a flag shared between BeginMove and EndMove records which kind of
 * result EndMove must finish.
 */
namespace  Ellalin.Metrology.Hardware.Automation
{
    using System;
    using Ellalin.Metrology.Can;
    using System.Collections.Generic;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Can.Device.DualMotor;
    using Ellalin.Metrology.Can.DS301.Device;
    using Ellalin.Metrology.Instrument.Interfaces.Component;
    using Ellalin.Metrology.Motion;

    /// <summary>
    /// Implements aperture motor control class.
    /// DM (Dual Motor)
    /// </summary>
    [ActivationFactory("DMAperture", false)]
    public class DMApertureController : HardwareDevice, IApertureController 
    {
        /// <summary>
        /// Ten seconds (10 000 ms). EndMove uses it both as the wait limit for a result that was
        /// completed locally and in the timeout message.
        /// </summary>
        private const int DefaultMoveTimeout = 10 * 1000;

        private DMStepperDriver motorDriver;
        /// <summary>
        /// Stops in file order. DetectCurrentAperture searches them by TargetPosition, and they are
        /// replaced as a whole by ReadFilterListFile.
        /// </summary>
        private List<DMAperturePosition > aperturesPositions;
        /// <summary>
        /// Snapshot of aperturesPositions built by PopulateReadOnlyApertureList. It must be rebuilt
        /// whenever that list is replaced, or Apertures will show the old stops.
        /// </summary>
        private ReadOnlyApertureStopPositionCollection readOnlyAperturesPositions;
        /// <summary>
        /// Last stop passed to Move or BeginMove. It is set before the motor is commanded and is
        /// never cleared, so it can differ from currentAperture.
        /// </summary>
        private AperturePosition selectedAperture;
        /// <summary>
        /// Null while the motor is moving, or when the encoder count matches no configured stop.
        /// </summary>
        private AperturePosition currentAperture;

        /// <summary>
        /// Set only when BeginMove hands the move to the driver, and cleared by the next EndMove.
        /// It tells EndMove whether the IAsyncResult belongs to the driver or is a locally
        /// completed AsyncResult.
        /// </summary>
        private bool motorMovedAsync;
        
        public DMApertureController()
            : base()
        {
            aperturesPositions = new List<DMAperturePosition>(); 
            // Starting with empty collections means Apertures and NumberOfPositions have something
            // to return before any stop list is loaded.
            readOnlyAperturesPositions = new ReadOnlyApertureStopPositionCollection(
                new List<AperturePosition>() );   
        }

        public DMApertureController(ConfigurationSection configSection, HardwareInfo hardwareInformation,
                                    HardwareDeviceCollection devices)
            : this()
        {
            if (configSection == null)
            {
                throw new ArgumentNullException("configSection", "DMApertureController configuration section is a null reference.");
            }

            if (devices == null)
            {
                throw new ArgumentNullException("devices", "DMApertureController device collection is a null reference.");
            }

            // DeviceReference must name a device in the collection that is a DMStepperDriver. A
            // missing name or a device of another type both end in the ArgumentException below.
            string deviceId = configSection.GetValue("DeviceReference");
            motorDriver = devices[deviceId] as DMStepperDriver;

            if (motorDriver == null)
            {
                throw new ArgumentException("DMApertureController invalid reference to dual motor device.");
            }

            // When the ConfigFile key is absent, AutoAperturePositions.xml is used. The name is
            // resolved against hardwareInformation.ConfigurationPath inside ReadFilterListFile.
            string apertureListFileName = configSection.GetValue("ConfigFile", "AutoAperturePositions.xml");
            this.ReadFilterListFile(apertureListFileName, hardwareInformation);
        }

        /// <summary>
        /// Called by the base class, ultimately from the factory. Should setup component
        /// to a valid state.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();

            // After the motor driver (can device) is initialized.
            this.DetectCurrentAperture();

            // The handlers are attached after the first detection, so currentAperture already
            // reflects the motor's position when move events start arriving.
            motorDriver.MoveStart += new EventHandler(motorDriver_MoveStart);
            motorDriver.MoveComplete += new EventHandler(motorDriver_MoveComplete);
        }

        #region Private Methods

        /// <summary>
        /// Reads filter file and loads filter positions.
        /// </summary>
        /// <param name="fileName">Name of file</param>
        private void ReadFilterListFile(string fileName, HardwareInfo hardwareInformation)
        {
            DMAperturePositionList filters = new DMAperturePositionList();

            // An empty file name skips loading, so the controller keeps whatever Positions a fresh
            // DMAperturePositionList holds.
            if ( !string.IsNullOrEmpty(fileName))
            {
                // Fully qualify the configuration file name.
                ConfigurationFilePath configurationFilePath =
                    new ConfigurationFilePath(false, string.Empty,
                                              hardwareInformation.ConfigurationPath, fileName);

                filters.Load(configurationFilePath.GetConfigurationFileFullPath());
            }

            // The stop list is replaced wholesale, and the read-only snapshot is then rebuilt from
            // it.
            this.aperturesPositions = filters.Positions;
            this.PopulateReadOnlyApertureList();
        }

        private void DetectCurrentAperture()
        {
            // The actual motor position is compared for exact equality with each stop's
            // TargetPosition. For example, with stops at 0, 1200 and 2400, a count of 1200 selects
            // the second stop, while 1199 matches nothing.
            int actualEncoderCount = this.motorDriver.GetActualPosition();
            ApertureSearchByPosition searcher = new ApertureSearchByPosition();
            searcher.TargetPostion = actualEncoderCount;

            // List.Find returns the first matching stop, or null when none match, so duplicate
            // target positions resolve to the earlier entry.
            DMAperturePosition newAperture = this.aperturesPositions.Find(
                                                     searcher.MatchesTargetPosition);

            // ApertureChanged fires only when the result differs from the stored value. After
            // MoveStart sets currentAperture to null, arriving at any matching stop (even the same
            // one as before) raises the event, while arriving at no stop does not.
            if (this.currentAperture != newAperture)
            {
                this.currentAperture = newAperture;
                this.OnApertureChanged(EventArgs.Empty);
            }
        }

        private void PopulateReadOnlyApertureList()
        {
            // The copy is needed because a List<DMAperturePosition> cannot be passed where a
            // List<AperturePosition> is expected. It also keeps the read-only collection off the
            // list instance this class holds.
            List<AperturePosition> aperturesCopy = new List<AperturePosition>();
            
            // Copy the items over.
            foreach (AperturePosition aperture in this.aperturesPositions)
            {
                aperturesCopy.Add(aperture);
            }

            this.readOnlyAperturesPositions = new ReadOnlyApertureStopPositionCollection(aperturesCopy);
        }
        #endregion  Private Methods

        #region Protected Methods

        protected void OnApertureChanged(EventArgs e)
        {
            // Hands the event delegate, this controller as sender, and the arguments to
            // EventDispatcher.Fire.
            EventDispatcher.Fire(this.ApertureChanged, this, e);
        }

        protected void OnApertureChanging(EventArgs e)
        {
            EventDispatcher.Fire(this.ApertureChanging, this, e);
        }

        #endregion  Protected Methods

        #region Event Handlers

        /// <summary>
        /// Detects the current aperture once the motor finishes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void motorDriver_MoveComplete(object sender, EventArgs e)
        {
            this.DetectCurrentAperture();
        }

        /// <summary>
        /// Current aperture is no longer valid once move starts.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void motorDriver_MoveStart(object sender, EventArgs e)
        {
            // The aperture is cleared without raising ApertureChanged. The change is reported when
            // MoveComplete detects the new position.
            this.currentAperture = null;
        }

        #endregion

        #region IApertureController Members

        public ReadOnlyApertureStopPositionCollection Apertures
        {
            get { return this.readOnlyAperturesPositions; }
        }

        public AperturePosition SelectedAperture
        {
            get { return this.selectedAperture; }
        }

        public AperturePosition CurrentAperture
        {
            get { return this.currentAperture; }
        }

        public bool IsMotorized
        {
            get { return true; } 
        }

        public int NumberOfPositions
        {
            get 
            {
                // The null check guards the case where a loaded list leaves Positions null, in
                // which case the count is reported as zero.
                if (this.aperturesPositions != null)
                {
                    return this.aperturesPositions.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool IsEncoded
        {
            get {return false;} 
        }

        public void Move(AperturePosition position)
        {
            // Asking for the aperture that is already current does nothing, and selectedAperture
            // is left unchanged.
            if (this.currentAperture != position)
            {
                this.selectedAperture = position;

                // Only a DMAperturePosition carries a motor target. Any other AperturePosition is
                // still recorded as selected, but the motor is not moved.
                DMAperturePosition motorPosition = position as DMAperturePosition;
                if (null != motorPosition)
                {
                    this.motorDriver.Move(motorPosition.TargetPosition);
                }
            }
        }

        public IAsyncResult BeginMove(AperturePosition position, AsyncCallback callback, object asyncState)
        {
            if (this.currentAperture != position)
            {
                this.selectedAperture = position;

                DMAperturePosition motorPosition = position as DMAperturePosition;
				
                if (null != motorPosition)
                {
                    // The flag is set before the driver call, so the matching EndMove routes the
                    // result back to motorDriver.EndMove.
                    motorMovedAsync = true;
                    return this.motorDriver.BeginMove( motorPosition.TargetPosition, callback, asyncState);
                }
            }

            // When nothing needs to move (the target is already current, or it has no motor
            // position), a result that is already completed is returned, so callers can use the
            // same Begin/End pattern either way.
            AsyncResult result = new AsyncResult(callback, asyncState);
            result.SetAsCompleted(null, true);
            return result;
        }

        public void EndMove(IAsyncResult asyncResult)
        {
            AsyncResult result = (AsyncResult) asyncResult;
            bool returnVal;

            try
            {
                // The flag is cleared before the driver's EndMove, so the flag is reset for the
                // next BeginMove even if that call throws.
                if (motorMovedAsync)
                {
                    motorMovedAsync = false;
                    this.motorDriver.EndMove(asyncResult);
                    returnVal = true;
                }
                else
                {
                    // A locally completed result is waited on for up to DefaultMoveTimeout.
                    // returnVal reports whether it finished within that time.
                    result.EndInvoke(DefaultMoveTimeout, out returnVal);
                }
            }
            catch (MoveTimeoutException callException)
            {
                // A timeout from either path is rethrown with an aperture-specific message, and
                // the original exception is kept as the inner exception.
                throw new MoveTimeoutException("Error moving aperture, timed out.", callException);
            }

            // Only the locally completed path can leave returnVal false, because the driver path
            // always sets it to true. The message then reads "timed out after 10000 ms".
            if (!returnVal)
            {
                string message = String.Format("Error moving aperture, timed out after {0} ms.", DefaultMoveTimeout);
                MoveTimeoutException exception = new MoveTimeoutException(message);

                result.SetAsCompleted(exception, false);
                throw exception;
            }
        }
        #endregion

        #region IApertureController events

        /// <summary>
        /// Occurs when aperture is changed.
        /// </summary>
        public event EventHandler ApertureChanged;

        /// <summary>
        /// Occurs just before aperture is changed.
        /// </summary>
        public event EventHandler ApertureChanging;
        #endregion

        /// <summary>
        /// Holds the encoder count for List.Find, because the Predicate&lt;DMAperturePosition&gt;
        /// it supplies takes only the candidate stop.
        /// </summary>
        private class ApertureSearchByPosition
        {
            private int targetPosition;

            public bool MatchesTargetPosition(DMAperturePosition position)
            {
                // A stop matches only when its target equals the count exactly; nearby counts are
                // not accepted.
                if (position.TargetPosition == this.TargetPostion)
                {
                    return true;
                }

                return false;
            }

            public int TargetPostion
            {
                get { return this.targetPosition; }
                set { this.targetPosition = value; }
            }
        }
    }


}
