/*
 * Drives a motorized field stop through a dual-motor stepper driver that is looked up by name in
 * the device collection. The field stop positions are read from an XML file in the hardware
 * configuration path and copied into a read-only collection for callers. Initialization finds the
 * stop that matches the motor's actual position and then subscribes to the driver's move events. A
 * move start clears the current stop. A move completion detects it again and raises
 * FieldStopChanged when the match differs. Move and BeginMove record the selection and command the
 * motor, and BeginMove sets a flag that tells the next EndMove to hand off to the driver.
 */
using System;
using Ellalin.Metrology.Can;
using System.Collections.Generic;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Instrument.Interfaces.Automation;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// Implementation of auotmated field stop using a motorized stage.
    /// </summary>
    [ActivationFactory("DMFieldStop", false)]
    public class DMFieldStopController : HardwareDevice, IFieldStopController
    {
        #region Constants

        /// <summary>
        /// The default amount of time that a move is expected to take.
        /// </summary>
        private const int DefaultMoveTimeout = 10000; // in milliseconds.

        #endregion Constants

        #region Construction & Destruction

        /// <summary>
        /// Starts with empty lists, so FieldStops is empty and NumberOfPositions returns 0 until a
        /// position file has been read.
        /// </summary>
        public DMFieldStopController()
        {
            fieldStopPositions = new List<DMFieldStopPosition>();
            readOnlyFieldStopPositions = new ReadOnlyFieldStopPositionCollection(new List<FieldStopPosition>());
        }

        /// <summary>
        /// configSection and devices must not be null, and "DeviceReference" must name a device
        /// that is a DMStepperDriver. "ConfigFile" defaults to AutoFieldStopPositions.xml.
        /// hardwareInformation is not checked here and supplies the configuration directory for
        /// that file.
        /// </summary>
        public DMFieldStopController(ConfigurationSection configSection, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
            : this()
        {
            if (null == configSection)
            {
                throw new ArgumentNullException("configSection", "DMFieldStopController configuration section is a null reference.");
            }

            if (null == devices)
            {
                throw new ArgumentNullException("devices", "DMFieldStopController device collection is a null reference.");
            }

            string deviceReference = configSection.GetValue("DeviceReference");
            // The as cast turns a device of another type into null, so that case gets the same
            // ArgumentException as a null lookup result.
            motorDriver = devices[deviceReference] as DMStepperDriver;
            if (null == motorDriver)
            {
                throw new ArgumentException("DMFieldStopController invalid reference to dual motor device.");
            }

            string fileName = configSection.GetValue("ConfigFile", "AutoFieldStopPositions.xml");
            this.ReadFilterListFile(fileName, hardwareInformation);
        }

        #endregion Construction & Destruction

        #region Public Methods

        /// <summary>
        /// Detection runs before the handlers are attached, so FieldStopChanged can fire during
        /// initialization when the motor already sits on a configured stop.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            DetectCurrentFieldStop();
            motorDriver.MoveStart += new EventHandler(motorDriver_MoveStart);
            motorDriver.MoveComplete += new EventHandler(motorDriver_MoveComplete);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// A null or empty file name skips Load, so the positions come from a freshly constructed
        /// DMFieldStopPositionList. In both cases the read-only copy is rebuilt afterwards.
        /// </summary>
        private void ReadFilterListFile(string fileName, HardwareInfo hardwareInformation)
        {
            DMFieldStopPositionList list = new DMFieldStopPositionList();

            if (!string.IsNullOrEmpty(fileName))
            {
                ConfigurationFilePath configFilePath = new ConfigurationFilePath(false, string.Empty, hardwareInformation.ConfigurationPath, fileName);

                list.Load(configFilePath.GetConfigurationFileFullPath());
            }

            fieldStopPositions = list.Positions;

            PopulateReadOnlyFieldStopList();
        }

        private void DetectCurrentFieldStop()
        {
            // Matching needs exact equality with a TargetPosition, and List.Find returns the first
            // match or null. For example, with targets 1000 and 1200, a motor at 1200 selects the
            // 1200 entry, while a motor at 1199 matches nothing.
            int currentPosition = motorDriver.GetActualPosition();

            FieldStopSearchByPosition search = new FieldStopSearchByPosition();
            search.TargetPostion = currentPosition;
            DMFieldStopPosition newCurrentFieldStop = fieldStopPositions.Find(search.MatchesTargetPosition);

            // This is a reference comparison. The event fires only when the matched object
            // changes, so after a move start (current is null) a move that ends away from every
            // stop raises nothing.
            if (currentFieldStop != newCurrentFieldStop)
            {
                currentFieldStop = newCurrentFieldStop;
                OnFieldStopChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Rebuilds a base-typed list on each call, because the read-only collection holds
        /// FieldStopPosition rather than DMFieldStopPosition.
        /// </summary>
        private void PopulateReadOnlyFieldStopList()
        {
            List<FieldStopPosition> list = new List<FieldStopPosition>();
            foreach (DMFieldStopPosition oDMFieldStopPosition in fieldStopPositions)
            {
                list.Add(oDMFieldStopPosition);
            }
            readOnlyFieldStopPositions = new ReadOnlyFieldStopPositionCollection(list);
        }

        protected void OnFieldStopChanged(EventArgs e)
        {
            EventDispatcher.Fire(FieldStopChanged, this, e);
        }

        protected void OnFieldStopChanging(EventArgs e)
        {
            EventDispatcher.Fire(FieldStopChanging, this, e);
        }

        private void motorDriver_MoveComplete(Object sender, EventArgs e)
        {
            DetectCurrentFieldStop();
        }

        /// <summary>
        /// Clearing the current stop makes CurrentFieldStop report null while the motor runs. The
        /// completion handler then always sees a change when the motor lands on a stop, even if it
        /// is the stop it started from.
        /// </summary>
        private void motorDriver_MoveStart(object sender, EventArgs e)
        {
            currentFieldStop = null;
        }

        #endregion Private Methods

        #region Public Properties

        public ReadOnlyFieldStopPositionCollection FieldStops
        {
            get { return readOnlyFieldStopPositions; }
        }

        public FieldStopPosition SelectedFieldStop
        {
            get { return selectedFieldStop; }
        }

        public FieldStopPosition CurrentFieldStop
        {
            get { return currentFieldStop; }
        }

        public bool IsMotorized
        {
            get { return true; }
        }

        /// <summary>
        /// The null check keeps the count at 0 if the position list was never assigned.
        /// </summary>
        public int NumberOfPositions
        {
            get
            {
                if (fieldStopPositions != null)
                {
                    return fieldStopPositions.Count;
                }

                return 0;
            }
        }

        public bool IsEncoded
        {
            get { return false; }
        }

        #endregion Public Properties

        #region IFieldStopController Members

        /// <summary>
        /// When position is already the current stop, nothing changes, including SelectedFieldStop.
        /// A position that is not a DMFieldStopPosition still becomes the selection but sends no
        /// command to the motor.
        /// </summary>
        public void Move(FieldStopPosition position)
        {
            if (currentFieldStop != position)
            {
                selectedFieldStop = position;

                DMFieldStopPosition DMPosition = position as DMFieldStopPosition;
                if (DMPosition != null)
                {
                    motorDriver.Move(DMPosition.TargetPosition);
                }
            }
        }

        /// <summary>
        /// The flag is set only when a command actually goes to the driver. In every other case the
        /// method returns a local AsyncResult that is already marked complete, so EndMove does not
        /// wait for it.
        /// </summary>
        public IAsyncResult BeginMove(FieldStopPosition position, AsyncCallback callback, object asyncState)
        {
            if (currentFieldStop != position)
            {
                selectedFieldStop = position;
                DMFieldStopPosition DMPosition = position as DMFieldStopPosition;

                if (DMPosition != null)
                {
                    motorMovedAsync = true;
                    return motorDriver.BeginMove(DMPosition.TargetPosition, callback, asyncState);
                }
            }

            AsyncResult result = new AsyncResult(callback, asyncState);
            result.SetAsCompleted(null, true);
            return result;
        }

        /// <summary>
        /// The cast runs before either branch, so whatever is passed in must be an AsyncResult. The
        /// driver path clears the flag and counts as completed. The local path waits up to
        /// DefaultMoveTimeout, which is 10000 ms.
        /// </summary>
        public void EndMove(IAsyncResult asyncResult)
        {
            AsyncResult result = (AsyncResult)asyncResult;
            bool completedSynchronously = false;

            try
            {
                if (motorMovedAsync)
                {
                    motorMovedAsync = false;
                    motorDriver.EndMove(asyncResult);
                    completedSynchronously = true;
                }
                else
                {
                    result.EndInvoke(
                       DefaultMoveTimeout,
                       out completedSynchronously);
                }
            }
            catch (MoveTimeoutException e)
            {
                throw new MoveTimeoutException("Error moving field stop, timed out.", e);
            }

            // If the local result did not finish in time, it is completed with the timeout
            // exception before that exception is thrown.
            if (!completedSynchronously)
            {
                string timeoutMessage = string.Format(
                   "Error moving field stop, timed out after {0} ms.",
                   DefaultMoveTimeout);

                MoveTimeoutException timeoutException =
                   new MoveTimeoutException(timeoutMessage);
                result.SetAsCompleted(timeoutException, false);
                throw timeoutException;
            }
        }

        public event EventHandler FieldStopChanged;
        public event EventHandler FieldStopChanging;
        #endregion IFieldStopController Members

        #region Private Data Members

        private List<DMFieldStopPosition> fieldStopPositions;
        private ReadOnlyFieldStopPositionCollection readOnlyFieldStopPositions;
        private DMStepperDriver motorDriver;
        /// <summary>
        /// Move and BeginMove set this even when the motor is not commanded.
        /// </summary>
        private FieldStopPosition selectedFieldStop;
        /// <summary>
        /// Null while the motor is moving, or when the actual position matches no configured stop.
        /// </summary>
        private FieldStopPosition currentFieldStop;
        /// <summary>
        /// BeginMove and the following EndMove share this flag, so each BeginMove must be paired
        /// with its own EndMove.
        /// </summary>
        private bool motorMovedAsync = false;

        /// <summary>
        /// Holds the position to search for so that its instance method can serve as the predicate
        /// for List.Find.
        /// </summary>
        private class FieldStopSearchByPosition
        {
            public bool MatchesTargetPosition(DMFieldStopPosition position)
            {
                if (position.TargetPosition == TargetPostion)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            private int targetPosition;

            public int TargetPostion
            {
                set { targetPosition = value; }
                get { return targetPosition; }
            }

        }

        #endregion Private Data Members
    }
}
