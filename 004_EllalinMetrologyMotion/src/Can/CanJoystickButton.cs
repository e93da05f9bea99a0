/*
 * Presents one state of a CAN joystick's control-mode or Z-speed switch as a button. Each instance
 * listens for changes of one kind and counts as pressed while the reported state equals the state
 * it was built to match. Initialize seeds the pressed flag from the joystick's current status.
 * StateChanged is raised only when that flag changes and only while IsEnabled is true.
 */
using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Motion.Interfaces;
using ControlMode = Ellalin.Metrology.Can.Device.Joystick.ControlMode;
using ZSpeed = Ellalin.Metrology.Can.Device.Joystick.ZSpeed;

namespace Ellalin.Metrology.Motion.Can
{
    public class CanJoystickButton : IJoystickButton
    {
        #region Fields

        private CanJoystick joystick;
        private ControlMode matchControlMode;
        private ZSpeed matchZSpeed;
        private bool matchesControlMode;
        private bool pressed;

        private object key;
        private string label;
        private int id;
        private bool isInitialized;
        private bool isEnabled;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Both public constructors share this one, so a null joystick is rejected before either of
        /// them subscribes to its events.
        /// </summary>
        private CanJoystickButton(CanJoystick joystick)
        {
            if (joystick == null)
            {
                throw new ArgumentNullException("joystick");
            }

            this.joystick = joystick;
        }

        public CanJoystickButton(CanJoystick joystick, ControlMode controlMode)
            : this(joystick)
        {
            this.matchControlMode = controlMode;
            // This flag steers Initialize to compare control mode. The ZSpeed constructor leaves
            // it false, which selects the Z-speed comparison.
            this.matchesControlMode = true;
            this.joystick.Joystick.ControlModeChanged += (sender, e) =>
            {
                // Each ControlModeChanged recomputes the flag. Buttons built on the same joystick
                // for different modes therefore see at most one of them pressed at a time.
                this.Pressed = e.State == this.matchControlMode;
            };
        }

        public CanJoystickButton(CanJoystick joystick, ZSpeed zSpeed)
            : this(joystick)
        {
            this.matchZSpeed = zSpeed;
            this.joystick.Joystick.ZSpeedChanged += (sender, e) =>
            {
                this.Pressed = e.State == this.matchZSpeed;
            };
        }

        #endregion Constructors

        #region Properties

        public bool Pressed
        {
            get { return this.pressed; }
            private set
            {
                // Repeated reports of the same state raise nothing. Only a change from false to
                // true or from true to false goes on to OnStateChanged.
                if (this.pressed != value)
                {
                    this.pressed = value;
                    JoystickButtonEventArgs args = new JoystickButtonEventArgs(
                        this.pressed);
                    this.OnStateChanged(args);
                }
            }
        }

        #endregion Properties

        #region Events
        public event EventHandler<JoystickButtonEventArgs> StateChanged;

        protected virtual void OnStateChanged(JoystickButtonEventArgs e)
        {
            // While the button is disabled, the pressed flag still tracks the joystick but the
            // event is dropped. Enabling the button later does not replay a change that happened
            // in the meantime.
            if (this.StateChanged != null && this.isEnabled)
            {
                this.StateChanged(this, e);
            }
        }
        #endregion Events

        #region IJoystickObject Members

        public object Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public bool IsInitialized
        {
            get { return isInitialized; }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        public IJoystick Joystick
        {
            get { return joystick; }
        }

        public void Initialize()
        {
            // For example, if a ZSpeed button matches the speed already reported, Pressed goes
            // from false to true here and an event fires if the button is enabled. If it does not
            // match, nothing fires, because the flag is already false.
            this.Pressed = this.matchesControlMode
                ? this.joystick.Joystick.CurrentStatus.ControlMode ==
                    this.matchControlMode
                : this.joystick.Joystick.CurrentStatus.ZSpeed ==
                    this.matchZSpeed;
            // Set only after the first status read, so IsInitialized stays false if reading
            // CurrentStatus throws.
            this.isInitialized = true;
        }
        #endregion
    }
}
