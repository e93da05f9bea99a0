/*
 * Drives a filter wheel through a dual-motor stepper driver taken from the device collection. The
 * constructor loads filter positions from an XML position file, and each move sends the chosen
 * position's encoder value to the driver. The current filter is never copied from the request: it
 * is cleared when the driver reports a move starting, and found again from the motor's actual
 * position at initialization, when a move completes and after EndMove, with FilterChanging and
 * FilterChanged fired along the way. BeginMove and EndMove share the motorMovedAsync flag, so each
 * BeginMove must be followed by its own EndMove before the next move begins.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// Filter wheel on a stepper motor with an encoder: each filter position of the position file is
    /// reached at its encoder value.
    /// </summary>
    [ActivationFactory("DTFilter", false)]
    public class DTFilterController : HardwareDevice, IFilterController
    {
        #region Constants
        /// <summary>
        /// Wait EndMove uses on the locally completed result when no motor move was started; the
        /// same value appears in the timeout message.
        /// </summary>
        private const int DefaultMoveTimeout = 10000; // in milliseconds.
        #endregion Constants

        #region Construction
        public DTFilterController()
        {
            // Empty lists let the properties work before any configuration; the configuring
            // constructor replaces both.
            filterPositions = new List<DTFilterPosition>();
            readOnlyFilterPositions = new ReadOnlyFilterPositionCollection(new List<FilterPosition>());
        }

        public DTFilterController(ConfigurationSection configSection, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
            : this()
        {
            if (null == configSection)
            {
                throw new ArgumentNullException("configSection", "DTFilterController configuration section is a null reference.");
            }
            if (null == devices)
            {
                throw new ArgumentNullException("devices", "DTFilterController device collection is a null reference.");
            }
            string deviceReference = configSection.GetValue("DeviceReference");
            // The DeviceReference key names the motor device; a device that is not a
            // DMStepperDriver gives null through the as cast and is rejected below.
            motorDriver = devices[deviceReference] as DMStepperDriver;
            if (null == motorDriver)
            {
                throw new ArgumentException("DTFilterController invalid reference to dual motor device.");
            }
            // A missing ConfigFile key falls back to FilterPositions.xml, while an explicit empty
            // value skips loading the file.
            string fileName = configSection.GetValue("ConfigFile", "FilterPositions.xml");
            DTFilterPositionList list = new DTFilterPositionList();
            if (!string.IsNullOrEmpty(fileName))
            {
                // The position file name is resolved against the hardware configuration path
                // before loading.
                ConfigurationFilePath configFilePath = new ConfigurationFilePath(false, string.Empty, hardwareInformation.ConfigurationPath, fileName);
                list.Load(configFilePath.GetConfigurationFileFullPath());
            }
            filterPositions = list.Positions;
            // ConvertAll builds a new list, so the read-only view holds the positions as loaded
            // here.
            readOnlyFilterPositions = new ReadOnlyFilterPositionCollection(filterPositions.ConvertAll<FilterPosition>(p => p));
        }
        #endregion Construction

        #region HardwareDevice
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            // The filter is detected before the driver events are hooked, so FilterChanged can
            // fire during initialization itself.
            DetectCurrentFilter();
            motorDriver.MoveStart += motorDriver_MoveStart;
            motorDriver.MoveComplete += motorDriver_MoveComplete;
        }
        #endregion HardwareDevice

        #region Private Methods
        private void DetectCurrentFilter()
        {
            int currentPosition = motorDriver.GetActualPosition();
            // Match is exact on encoder value: a motor stopped at a value no position lists gives
            // a null current filter.
            DTFilterPosition newCurrentFilter = filterPositions.Find(p => p.EncoderValue == currentPosition);
            // Compared by reference, so detecting the same position again raises nothing, while a
            // change to or from null does raise FilterChanged.
            if (currentFilter != newCurrentFilter)
            {
                currentFilter = newCurrentFilter;
                EventDispatcher.Fire(FilterChanged, this, EventArgs.Empty);
            }
        }

        private void motorDriver_MoveComplete(object sender, EventArgs e)
        {
            DetectCurrentFilter();
        }

        private void motorDriver_MoveStart(object sender, EventArgs e)
        {
            // Cleared for the whole move, so CurrentFilter reads null until the move completes and
            // detection runs again.
            currentFilter = null;
            EventDispatcher.Fire(FilterChanging, this, EventArgs.Empty);
        }
        #endregion Private Methods

        #region IFilterController Members
        public ReadOnlyFilterPositionCollection Filters
        {
            get { return readOnlyFilterPositions; }
        }

        public FilterPosition SelectedFilter
        {
            get { return selectedFilter; }
        }

        public FilterPosition CurrentFilter
        {
            get { return currentFilter; }
        }

        public bool IsMotorized
        {
            get { return true; }
        }

        public int NumberOfPositions
        {
            get { return filterPositions.Count; }
        }

        public bool IsEncoded
        {
            get { return true; }
        }

        public void Move(FilterPosition position)
        {
            EndMove(BeginMove(position, null, null));
        }

        public IAsyncResult BeginMove(FilterPosition position, AsyncCallback callback, object asyncState)
        {
            // When the position is already current, or is not a DTFilterPosition, no motor move
            // starts and a result already completed synchronously is returned; selectedFilter is
            // updated only in the second case.
            if (currentFilter != position)
            {
                selectedFilter = position;
                DTFilterPosition dtPosition = position as DTFilterPosition;
                if (dtPosition != null)
                {
                    // Tells EndMove this result belongs to the driver, so it is handed back to the
                    // driver rather than waited on locally.
                    motorMovedAsync = true;
                    return motorDriver.BeginMove(dtPosition.EncoderValue, callback, asyncState);
                }
            }
            AsyncResult result = new AsyncResult(callback, asyncState);
            result.SetAsCompleted(null, true);
            return result;
        }

        public void EndMove(IAsyncResult asyncResult)
        {
            AsyncResult result = (AsyncResult)asyncResult;
            bool completed = false;
            try
            {
                if (motorMovedAsync)
                {
                    motorMovedAsync = false;
                    // The driver's EndMove waits for the motor; detection follows so CurrentFilter
                    // matches the encoder when this method returns.
                    motorDriver.EndMove(asyncResult);
                    completed = true;
                    DetectCurrentFilter();
                }
                else
                {
                    // The local result was completed synchronously in BeginMove, so this wait
                    // finishes with completed set.
                    result.EndInvoke(DefaultMoveTimeout, out completed);
                }
            }
            catch (MoveTimeoutException e)
            {
                // Driver timeouts are rethrown with a filter-specific message, keeping the
                // driver's exception as the inner one.
                throw new MoveTimeoutException("Error moving filter, timed out.", e);
            }
            if (!completed)
            {
                // Reached only when the local wait ended without completion; the result is
                // completed with the timeout exception before that exception is thrown.
                MoveTimeoutException timeoutException = new MoveTimeoutException(string.Format("Error moving filter, timed out after {0} ms.", DefaultMoveTimeout));
                result.SetAsCompleted(timeoutException, false);
                throw timeoutException;
            }
        }

        public event EventHandler FilterChanged;
        public event EventHandler FilterChanging;
        #endregion IFilterController Members

        #region Private Data Members
        private List<DTFilterPosition> filterPositions;
        private ReadOnlyFilterPositionCollection readOnlyFilterPositions;
        private DMStepperDriver motorDriver;
        /// <summary>
        /// Last position asked for; it stays set after the move, while currentFilter follows what
        /// the encoder reports.
        /// </summary>
        private FilterPosition selectedFilter;
        private FilterPosition currentFilter;
        /// <summary>
        /// True from a BeginMove that started a motor move until its EndMove.
        /// </summary>
        private bool motorMovedAsync;
        #endregion Private Data Members
    }
}
