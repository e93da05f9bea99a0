/*
 * Presents a CAN joystick device as an IJoystick made of buttons and analog axes. The constructor
 * only stores the device. Initialize initializes the device if needed, builds one button for each
 * defined control mode and Z-speed value, and builds three axes whose axis indices come from the
 * device's direction mapping. It then initializes every button. Buttons and Axes are null until
 * Initialize has run. IsEnabled passes its value on to every button, and Dispose only drops the
 * button collection.
 */
using System;
using System.Collections.Generic;

using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// A joystick backed by a CAN joystick device.
    /// </summary>
    public class CanJoystick : IJoystick, IDisposable
    {
        #region Fields
        /// <summary>
        /// Joystick hardware device.
        /// </summary>
        private readonly Ellalin.Metrology.Can.Device.Joystick joystick;

        /// <summary>
        /// Joystick label.
        /// </summary>
        private string label;

        /// <summary>
        /// control initialized flag
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// control enable flag
        /// </summary>
        private bool isEnabled;

        /// <summary>
        /// main joystick buttons. Contains the control mode and Z speed buttons.
        /// </summary>
        private JoystickButtonCollection buttons;

        /// <summary>
        /// Joystick Analog axes.
        /// </summary>
        private List<CanJoystickAxis> axes;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="CanJoystick"/> class.
        /// </summary>
        /// <param name="joystick">Instance of joystick</param>
        /// <exception cref="ArgumentNullException">
        /// joystick is null reference.
        /// </exception>
        public CanJoystick(Ellalin.Metrology.Can.Device.Joystick joystick)
        {
            // The device is required, because every later member reads from it.
            if (null == joystick)
            {
                throw new ArgumentNullException("joystick");
            }
            // The device reference is read-only, so this wrapper stays bound to one device for its
            // whole life.
            this.joystick = joystick;
        }

        #region Properties

        /// <summary>
        /// Gets joystick hardware object.
        /// </summary>
        /// <value></value>
        public Ellalin.Metrology.Can.Device.Joystick Joystick
        {
            get
            {
                return this.joystick;
            }
        }

        /// <summary>
        /// Gets the collection of Joystick Analog Axes.
        /// </summary>
        public IList<CanJoystickAxis> Axes
        {
            // Returns the live list, not a copy, so callers see the same axis objects.
            get { return this.axes; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Create All the button needed.
        /// </summary>
        private void CreateButtons()
        {
            // A fresh collection is made on each call, so a second Initialize replaces the earlier
            // buttons instead of adding to them.
            this.buttons = new JoystickButtonCollection();
            // Enum.GetValues returns every declared value of the enum, sorted by underlying value,
            // so buttons are created in that order.
            Ellalin.Metrology.Can.Device.Joystick.ControlMode[] modes = (Ellalin.Metrology.Can.Device.Joystick.ControlMode[])(Enum.GetValues(typeof(Ellalin.Metrology.Can.Device.Joystick.ControlMode)));
            
            for (int i = 0; i < modes.Length; i++)
            {
                // we don't need unknow state
                if ((int)modes[i] != (int)Ellalin.Metrology.Can.Device.Joystick.ControlMode.UNDEFINED)
                {
                    // Each button is tied to this joystick and to one control mode.
                    CanJoystickButton j = new CanJoystickButton(this, modes[i]);
                    // The enum's text form becomes both the label and the key, so keys are as
                    // unique as the texts EnumUtil produces.
                    j.Label = GetControlModeString(modes[i]);
                    j.Key = j.Label;
                    this.buttons.Add(j);
                }
            }

            // Z-speed values are handled the same way as control modes, skipping UNDEFINED.
            foreach (Ellalin.Metrology.Can.Device.Joystick.ZSpeed item
                in (Ellalin.Metrology.Can.Device.Joystick.ZSpeed[])System.Enum.GetValues(typeof(Ellalin.Metrology.Can.Device.Joystick.ZSpeed)))
            {
                // Compared as integers, like the control-mode check above.
                if ((int)Ellalin.Metrology.Can.Device.Joystick.ZSpeed.UNDEFINED != (int)item)
                {
                    CanJoystickButton canJoystickButton = new CanJoystickButton(this, item);
                    canJoystickButton.Label = GetZSpeedString(item);
                    canJoystickButton.Key = canJoystickButton.Label;
                    this.buttons.Add(canJoystickButton);
                }
            }
        }

        /// <summary>
        /// Create Joystick's Analog Axes based on JoysticMappings
        /// </summary>
        private void CreateAxes()
        {
            // A fresh list is made on each call, so repeated initialization does not duplicate
            // axes.
            this.axes = new List<CanJoystickAxis>();

            // Exactly three axes are built; the loop index is the axis Id and also the direction
            // value matched below.
            for(int i = 0; i < 3; ++i)
            {
                CanJoystickAxis axis = new CanJoystickAxis(this, i);
                axis.Id = i;
                // The key is the index as text, e.g. axis 1 gets key "1".
                axis.Key = i.ToString(System.Globalization.CultureInfo.CurrentCulture);
                Dictionary<Ellalin.Metrology.Can.Device.Joystick.ControlMode, JoystickDirectionAxisMappingCollection>
                    joystickMapping;
                // Indices 0, 1 and 2 get the labels X, Y and Twist.
                switch (i)
                {
                    case 0:
                        axis.Label = "X";
                        break;
                    case 1:
                        axis.Label = "Y";
                        break;
                    case 2: 
                        axis.Label = "Twist";
                        break;
                    default:
                        axis.Label = "Unknown";
                        break;
                }
                if (null != this.joystick)
                {
                    joystickMapping = this.joystick.JoystickMapping;
                    // The mappings of every control mode are scanned, so an axis gathers indices
                    // from all modes, and AddAxisIndex can be called more than once with the same
                    // index.
                    foreach (JoystickDirectionAxisMappingCollection collection in joystickMapping.Values)
                    {
                        foreach (Ellalin.Metrology.Can.Device.Joystick.JoystickDirectionAxisMapping mapping in collection)
                        {
                            // The mapping direction is matched by its integer value, so direction
                            // 0 feeds the X axis, 1 the Y axis and 2 the Twist axis.
                            if ((int)mapping.Direction == i)
                            {
                                axis.AddAxisIndex(mapping.AxisIndex);
                            }
                        }
                    }
                }
                // Axes are added in index order, so Axes[i] has Id i.
                this.axes.Add(axis);
            }
        }

        private static string GetControlModeString(Ellalin.Metrology.Can.Device.Joystick.ControlMode item)
        {
            // Both helpers defer to EnumUtil, and the text they return becomes a button's label
            // and key.
            return EnumUtil.ToString(item);
        }

        private static string GetZSpeedString(Ellalin.Metrology.Can.Device.Joystick.ZSpeed item)
        {
            return EnumUtil.ToString(item);
        }

        #endregion Methods

        #region IJoystick Members

        #region IObject<IJoystick> Members

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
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

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
        /// </value>
        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                // Only a real change is passed on, and the new value is written to every button so
                // they follow the joystick.
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    // Iterates the collection built by CreateButtons.
                    if (null != this.buttons)
                    foreach (IJoystickButton button in this.buttons)
                    {
                        button.IsEnabled = this.isEnabled;
                    }
                }
            }
        }

        #endregion 

        /// <summary>
        /// Gets the joystick buttons.
        /// </summary>
        /// <value>The joystick buttons.</value>
        public JoystickButtonCollection Buttons
        {
            get
            {
                return this.buttons;
            }
        }

        #region Methods

        /// <summary>
        /// Initialize Joystick user interface.
        /// </summary>
        public void Initialize()
        {
            // The device is initialized only if it is not already, so a device shared with other
            // code is not initialized twice.
            if (!this.joystick.IsInitialized)
            {
                this.joystick.Initialize();
            }
            // Buttons and axes are built after the device is initialized, because the axes read
            // its JoystickMapping.
            this.CreateButtons();
            this.CreateAxes();
            // The flag is set before the buttons are initialized, so code reached from a button's
            // Initialize sees this joystick as initialized.
            this.isInitialized = true;
            foreach (IJoystickButton button in this.buttons)
            {
                // Each button is initialized after all buttons and axes exist.
                button.Initialize();
            }
        }
        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            // Cleanup runs now, so the finalizer call is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispos the object
        /// </summary>
        /// <param name="disposeManaged">
        /// if set to <c>true</c> the managed elements should be disposed too.
        /// </param>
        protected virtual void Dispose(bool disposeManaged)
        {
            // Only the managed path does work; a call with false changes nothing.
            if (disposeManaged)
            {
                // Only the button collection is dropped; the axes list and the device keep their
                // references.
                this.buttons = null;
            }
        }
        #endregion
    }
}
