/*
 * Presents a pendant button that has no device behind it: every getter returns a fixed null or
 * false, every setter discards its value, and Initialize does nothing, so IsInitialized stays
 * false for the object's whole life. The type queries answer no for every button type. The
 * constructor raises StateChanged once with a false state through the private helper, and Dispose
 * follows the usual pattern with nothing to release.
 */
using System;
using System.Collections.ObjectModel;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// A class that is a mock for the IPendentButton interface.
    /// </summary>
    public class MockPendentButton : IPendentButton, IDisposable
    {
        #region overrides

        /// <summary>
        /// Always returns null
        /// </summary>
        /// <value>null</value>
        public string Label
        {
            get { return null; }
            // The assigned value is discarded, so reading Label back after setting it still gives
            // null.
            set { }
        }

        /// <summary>
        /// Always returns null
        /// </summary>
        /// <value>null</value>
        public object Key
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Always return null
        /// </summary>
        /// <value>null</value>
        public ReadOnlyCollection<IJoystickButton> JoystickButtons
        {
            // Null rather than an empty collection, so callers that enumerate the buttons must
            // check for null first.
            get { return null; }
        }

        /// <summary>
        /// Always return false because not initialized
        /// </summary>
        /// <value>Always false</value>
        public bool IsInitialized
        {
            get { return false; }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool Pressed
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always returns false
        /// </summary>
        public bool IsEnabled
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Does nothing
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Returns false
        /// </summary>
        /// <param name="type">the PendentButtonTypes.</param>
        /// <returns>false.</returns>
        public bool IsTypeOf(PendentButtonTypes type)
        {
            return false;
        }

        /// <summary>
        /// Returns null always.
        /// </summary>
        /// <param name="type">type.</param>
        /// <returns>returns null</returns>
        public IPendentButton GetAsType(PendentButtonTypes type)
        {
            // Null for every type, which agrees with IsTypeOf answering false for the same
            // argument.
            return null;
        }

        /// <summary>
        /// This event is only raised from the constructor.
        /// </summary>
        public event EventHandler<PendentButtonEventArgs> StateChanged;
        #endregion overrides

        #region constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        public MockPendentButton()
        {
            OnStateChanged();
        }

        private void OnStateChanged()
        {
            // The null check skips the call when no handler is attached; the arguments carry
            // false, the same value Pressed reports.
            if (StateChanged != null)
            {
                StateChanged(this, new PendentButtonEventArgs(false));
            }
        }
        #endregion constructor

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Keeps the runtime from finalizing the object after an explicit Dispose; the virtual
            // overload has no work to do here, and derived classes can override it to release
            // their own resources.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose. No managed references need to be disposed.
        /// </summary>
        /// <param name="disposeManaged"></param>
        protected virtual void Dispose(bool disposeManaged)
        {
        }
    }
}
