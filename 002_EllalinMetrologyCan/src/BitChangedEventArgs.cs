/*
 * Carries one boolean to handlers of a bit-change event. The value is fixed when the instance is
 * constructed and is then exposed read-only.
 */
using System;

namespace Ellalin.Metrology.Can
{
    /// <summary>
    /// 
    /// </summary>
    public class BitChangedEventArgs : EventArgs
    {
        #region Fields
        /// <summary>
        /// Only the constructor sets this, so an instance never changes after it is raised.
        /// </summary>
        private bool value;
        #endregion

        #region Constructors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        public BitChangedEventArgs(bool value)
        {
            this.value = value;
        }
        #endregion

        #region Properties
        /// <summary>
        /// 
        /// </summary>
        public bool Value
        {
            get { return this.value; }
        }
        #endregion
    }
}
