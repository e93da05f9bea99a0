/*
 * Combines one or more joystick buttons into a single gesture that counts as pressed only while
 * every one of its buttons is held. The constructor copies the buttons into a read-only collection
 * and subscribes to each button's StateChanged event. Every change re-checks all buttons and
 * writes the result through Pressed, which raises StateChanged only when the combined value
 * actually changes and the gesture is enabled. Initialize seeds the state from the buttons as they
 * are now, and Dispose unsubscribes from every button and drops the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

using Ellalin.Metrology.Can;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// A button that come from a CAN joystick.
    /// </summary>
    public class CanPendentButton : IPendentButton, IDisposable
    {
        #region Fields
            /// <summary>
            /// Backing value for Pressed; it starts false, so the first evaluation raises an event
            /// only if all buttons are already held.
            /// </summary>
            private bool pressed;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CanPendentButton"/> class with one or more CAN JoystickButtons.
        /// </summary>
        /// <param name="buttons">The buttons that make up this pendent object.</param>
        public CanPendentButton(params IJoystickButton[] buttons)
        {
            // A null array is rejected before anything is subscribed, so a failed construction
            // leaves no handlers attached to any button.
            if (object.ReferenceEquals(null, buttons)) { throw new ArgumentNullException("buttons"); }
            // At least one button is required, otherwise the all-held check would be true for an
            // empty set and the gesture would count as always pressed.
            if (buttons.Length == 0) { throw new ArgumentException("The buttons array must have at least one button."); }

            // The elements are copied into a new list, so later changes to the caller's array do
            // not alter this gesture.
            this.JoystickButtons = new ReadOnlyCollection<IJoystickButton>(new List<IJoystickButton>(buttons));

            // register for the pressed/released event of each of the buttons
            foreach (IJoystickButton joystickButton in this.JoystickButtons)
            {
                // The same handler serves every button, because any single change can flip the
                // combined result.
                joystickButton.StateChanged += this.OnButtonStateChanged;
            }
        }

        #region IPendentObject Implementation
            /// <summary>
            /// Gets or sets the label.
            /// </summary>
            /// <value>The label.</value>
            public string Label { get; set; }

            /// <summary>
            /// Gets or sets the key.
            /// </summary>
            /// <value>The key.</value>
            public object Key { get; set; }

            /// <summary>
            /// Gets a value indicating whether this button is initialized.
            /// </summary>
            /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
            public bool IsInitialized { get; private set; }

            /// <summary>
            /// Gets or sets a value indicating whether this button is enabled.
            /// </summary>
            /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
            public bool IsEnabled { get; set; }

            /// <summary>
            /// Gets the joystick buttons that make up this gesture.
            /// </summary>
            /// <value>The buttons.</value>
            public ReadOnlyCollection<IJoystickButton> JoystickButtons { get; private set; }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is pressed.
            /// </summary>
            /// <value>
            /// <c>true</c> if pressed; otherwise, <c>false</c>.
            /// </value>
            public bool Pressed
            {
                get { return this.pressed; }
                set
                {
                    // Writing the same value is ignored, so no event fires when one button changes
                    // but the gesture stays as it was, e.g. pressing the first of two buttons
                    // leaves Pressed false.
                    if (this.pressed == value) { return; }
                    this.pressed = value;
                    // The event data carries the new combined state.
                    PendentButtonEventArgs e = new PendentButtonEventArgs(this.pressed);
                    this.OnStateChanged(e);
                }
            }

            /// <summary>
            /// Initializes this instance.
            /// </summary>
            public void Initialize()
            {
                // The handler ignores its sender and arguments, so null is passed and the state is
                // computed from the buttons' current Pressed values.
                this.OnButtonStateChanged(null, null);
                // The flag is set only after the first evaluation, which may already have raised
                // StateChanged.
                this.IsInitialized = true;
            }

            /// <summary>
            /// Determines whether this instance of IPendentObject is of the specified type.
            /// </summary>
            /// <param name="type">The type requested.</param>
            /// <returns>
            ///   <c>true</c> if this instance is the requested of type; otherwise, <c>false</c>.
            /// </returns>
            public bool IsTypeOf(PendentButtonTypes type)
            {
                // No type is reported as matching, whatever is requested.
                return false;
            }

            /// <summary>
            /// Gets this instance of IPendentObject as another IPendentObject.
            /// </summary>
            /// <param name="type">The type requested.</param>
            /// <returns>An IPendentObject that is of the specified type.</returns>
            public IPendentButton GetAsType(PendentButtonTypes type)
            {
                // Returns null for every requested type.
                return null;
            }

            /// <summary>
            /// Occurs when the state of this gesture changes.
            /// </summary>
            public event EventHandler<PendentButtonEventArgs> StateChanged;

            /// <summary>
            /// Raises the <see cref="StateChanged"/> event.
            /// </summary>
            /// <param name="e">The <see cref="Ellalin.Metrology.Motion.Interfaces.PendentButtonEventArgs"/> instance containing the event data.</param>
            protected virtual void OnStateChanged(PendentButtonEventArgs e)
            {
                // avoid race conditions
                EventHandler<PendentButtonEventArgs> handle = this.StateChanged;
                // While disabled, Pressed still tracks the buttons but no event is raised, and
                // re-enabling does not raise one for changes that happened meanwhile.
                if (null != handle && this.IsEnabled)
                {
                    handle(this, e);
                }
            }
        #endregion

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Releases the button subscriptions now, so the finalizer call is suppressed.
            this.Dispose(true);
            // Prevents a later finalizer call, since cleanup has already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispos the object.
        /// </summary>
        /// <param name="disposeManaged">if set to <c>true</c> the managed elements should be disposed too.</param>
        protected virtual void Dispose(bool disposeManaged)
        {
            // Only the managed path detaches handlers; a call with false does nothing.
            if (!disposeManaged) { return; }

            // dispose the managed objects
            if (null == this.JoystickButtons) { return; }

            // Detaching stops the buttons from calling back into this gesture after disposal.
            foreach (var joystickButton in this.JoystickButtons)
            {
                // remove the button state changed event 
                joystickButton.StateChanged -= this.OnButtonStateChanged;
            }

            // now set them all to null
            this.JoystickButtons = null;
        }

        /// <summary>
        /// Handles the StateChanged event of each inner joystick button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Ellalin.Metrology.Motion.Interfaces.JoystickButtonEventArgs"/> instance containing the event data.</param>
        private void OnButtonStateChanged(object sender, JoystickButtonEventArgs e)
        {
            // Starts true and drops to false at the first released button; e.g. with A held and B
            // released the result is false, and the loop stops at B.
            bool pressed = true;
            foreach (IJoystickButton button in this.JoystickButtons)
            {
                if (!button.Pressed)
                {
                    pressed = false;
                    break;
                }
            }

            // Going through the property makes the change check and the event raising apply here
            // too.
            this.Pressed = pressed;
        }
    }
}
