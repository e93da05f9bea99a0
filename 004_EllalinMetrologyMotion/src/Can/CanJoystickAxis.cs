/*
 * Presents one deflection channel of a CAN joystick device as a joystick axis. Deflection and dead
 * zone are read from the device on every property access. The constructor's joystickIndex selects
 * the channel, while a separate list of axis indices (0 to 7), built through AddAxisIndex,
 * determines which indices the enable state is read from and written to. IsEnabled queries the
 * device with the whole list and stores the answer in isEnabled. OnStateChanged consults that
 * stored value, so the order of reads and sets decides whether StateChanged is raised.
 */
namespace Ellalin.Metrology.Motion.Can
{
    using System.Globalization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Motion.Interfaces;

    public class CanJoystickAxis : IJoystickAxis, IJoystickObject
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CanJoystickAxis));
        private CanJoystick joystick;
        private int joystickIndex;
        private object key;
        private string label;
        private int id;
        private bool isInitialized;
        /// <summary>
        /// Holds the last enabled state read from or written to the device. Only the IsEnabled
        /// getter and setter refresh it, and OnStateChanged reads it.
        /// </summary>
        private bool isEnabled;
        /// <summary>
        /// Lists the axis indices this object enables or disables. AddAxisIndex keeps the list free
        /// of duplicates and limited to 0 through 7.
        /// </summary>
        private List<int> axisIndices;
        /// <summary>
        /// Sets the integer scale for the fractional deflection and fixes OutputMin and OutputMax
        /// at -10000 and 10000.
        /// </summary>
        private static readonly int StateScale = 10000; 

        public CanJoystickAxis(CanJoystick joystick, int joystickIndex)
        {
            if (joystick == null)
            {
                throw new ArgumentNullException("joystick");
            }
            // Only deflection channels 0, 1 and 2 are accepted.
            if (joystickIndex < 0 || joystickIndex > 2)
            {
                throw new ArgumentOutOfRangeException("joystickIndex", String.Format(CultureInfo.InvariantCulture, "Must be in range [{0}, {1}]", 0, 2));
            }

            this.joystick = joystick;
            this.joystickIndex = joystickIndex;
            this.axisIndices = new List<int>();
        }

        public int State
        {
            get
            {
                double deflection = this.joystick.Joystick.GetAxisDeflection(this.joystickIndex);
                // The cast truncates toward zero. A deflection of 0.12345 becomes 1234.5 and then
                // 1234, and -0.00005 becomes 0, so any deflection smaller in size than 0.0001
                // reads as zero.
                int scaledState = (int)(deflection * StateScale);
                return scaledState;
            }
        }

        public double SliderPercent
        {
            get { return 1.0; }
        }

        public int OutputMin
        {
            get { return -1 * StateScale; }
            set { throw new NotSupportedException("Cannot change the minimum output on a CAN Joystick"); }
        }

        public int OutputMax
        {
            get { return StateScale; }
            set { throw new NotSupportedException("Cannot change the maximum output on a CAN Joystick"); }
        }

        public double DeadZonePercent
        {
            get 
            {
                short zone = this.joystick.Joystick.GetAxisDeadZone(this.joystickIndex);
                // The raw short dead zone is divided by 32767, which gives a fraction rather than
                // a 0 to 100 figure: a raw zone of 3277 yields about 0.1.
                double percent = zone / (double)Int16.MaxValue;
                return percent;
            }
        }

        public event EventHandler<JoystickAxisEventArgs> StateChanged;

        /// <summary>
        /// Raise the StateChanged event
        /// </summary>
        /// <param name="e">event arguments</param>
        protected virtual void OnStateChanged(JoystickAxisEventArgs e)
        {
            if (this.StateChanged != null)
            {
                // The stored isEnabled is used instead of the IsEnabled property, so no device
                // query happens here. Events are dropped unless the most recent read or set of
                // IsEnabled produced true.
                if (this.isEnabled)
                {
                    this.StateChanged(this, e);
                }
            }
        }

        #region IJoystickObject Members

        public object Key
        {
            get
            {
                return this.key;
            }

            set
            {
                this.key = value;
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }

            set
            {
                this.label = value;
            }
        }

        public int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
        }

        public bool IsEnabled
        {
            get
            {
                // Without a device the axis reports disabled and caches that answer.
                if (joystick == null || joystick.Joystick == null)
                {
                    this.isEnabled = false;
                }
                else
                {
                    // All listed indices are passed to the device in one call, and the answer is
                    // cached for OnStateChanged.
                    this.isEnabled = this.joystick.Joystick.GetJoystickEnable(axisIndices);
                }
                return this.isEnabled;
            }

            set
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Set IsEnabled for {0} - old: {1}; new: {2}", this.label, this.isEnabled, value);
                }
                // The comparison goes through the getter, which re-reads the device. The writes
                // are skipped when the hardware already matches the requested value, even if the
                // cached field does not.
                if (this.IsEnabled != value)
                {
                    if (this.joystick == null && log.IsDebugEnabled)
                    {
                        log.Debug("Cannot change enabled, reference to CanJoystick is null");
                    }
                    if (this.joystick.Joystick == null && log.IsDebugEnabled)
                    {
                        log.Debug("Cannot change enabled, reference to Joystick device is null");
                    }
                    // The new state is applied to each listed index in turn through SetEnabled.
                    foreach (int i in axisIndices)
                    {
                        this.SetEnabled(i, value);
                    }
                    // The cache takes the requested value without re-reading the device.
                    this.isEnabled = value;
                }
            }
        }

        #endregion

        #region IJoystickAxis Members

        public IJoystick Joystick
        {
            get 
            { 
                return this.joystick; 
            }
        }

        public void Initialize()
        {
            // Only the flag is set; nothing is sent to the device.
            this.isInitialized = true; 
        }

        /// <summary>
        /// Returns a ReadOnlyCollection of axisIndeces enabled
        /// in this Axis
        /// </summary>
        public ReadOnlyCollection<int> AxisIndexes
        {
            // The live list is wrapped rather than copied, so indices added later through
            // AddAxisIndex appear in a collection already handed out, while callers still cannot
            // modify it.
            get { return new ReadOnlyCollection<int>(this.axisIndices); }
        }

        /// <summary>
        /// Add axis index to the collection for this axis
        /// </summary>
        /// <param name="axisIndex">index of axis to add</param>
        public void AddAxisIndex(int axisIndex)
        {
            if (axisIndex < 0 || axisIndex > 7)
            {
                throw new ArgumentOutOfRangeException("axisIndex", String.Format(CultureInfo.InvariantCulture, "Must be in range [{0}, {1}]", 0, 7));
            }

            // Adding an index that is already present does nothing, so each index appears once and
            // the IsEnabled setter writes it only once.
            if (!this.axisIndices.Contains(axisIndex))
            {
                this.axisIndices.Add(axisIndex);
            }
        }

        /// <summary>
        /// Returns if the axis is enabled on the given axis index
        /// </summary>
        /// <param name="axisIndex">index for which to check state</param>
        /// <returns>true when jointsick enabled for the given axis, false otherwise</returns>
        public bool GetEnabled(int axisIndex)
        {
            // An index that was never added reports false without querying the device.
            if (!this.axisIndices.Contains(axisIndex))
            {
                return false;
            }
            if (this.joystick == null || this.joystick.Joystick == null)
            {
                return false;
            }
            return this.joystick.Joystick.GetJoystickEnable(axisIndex);
        }

        /// <summary>
        /// Set the enabled state on the given axis index
        /// </summary>
        /// <param name="axisIndex">index for which to set state</param>
        /// <param name="enable">state to set</param>
        public void SetEnabled(int axisIndex, bool enable)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("{0}able joystick axis index {1} - Is Enabled: {2}", 
                    enable ? "En" : "Dis", axisIndex, this.isEnabled);
            }

            // A request for an index not in the list is logged and ignored, and no exception is
            // thrown.
            if (!this.axisIndices.Contains(axisIndex))
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Cannot continue, axis index is not in the list");
                }
                return;
            }

            if (this.joystick == null || this.joystick.Joystick == null)
            {
                if (log.IsDebugEnabled)
                {
                    if (this.joystick == null)
                    {
                        log.Debug("Cannot continue, reference to CanJoystick is null");
                    }
                    if (this.joystick.Joystick == null)
                    {
                        log.Debug("Cannot continue, reference to Joystick device is null");
                    }
                }
                return;
            }

            // Only this one index is written. The cached isEnabled field is left unchanged here
            // and is updated only by the IsEnabled setter.
            this.joystick.Joystick.SetJoystickEnabled(axisIndex, enable);
        }
        #endregion
    }
}
