/*
 * Implements IPendentAxis with fixed getters and empty setters, so a value written is never read
 * back, and Initialize leaves IsInitialized false.
 */
using System;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    public class MockPendentAxis : IPendentAxis
    {
        public string Label
        {
            get { return null; }
            set { }
        }

        public IAxis MotionAxis
        {
            get { return null; }
        }

        public bool IsInitialized
        {
            get { return false; }
        }

        public bool IsEnabled
        {
            get { return false; }
            set { }
        }

        public bool WaitForJoystickZeroBeforeMove
        {
            get { return false; }
            set { }
        }

        public void Initialize()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empty hook that subclasses can override; Dispose calls it with true and then suppresses
        /// finalization, though no finalizer is declared here.
        /// </summary>
        protected virtual void Dispose(bool disposeManaged)
        { }
    }
}
