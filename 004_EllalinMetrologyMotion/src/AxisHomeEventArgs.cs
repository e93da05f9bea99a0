using System;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// Defines event arguments for the AxisHomeEvent delegate.
    /// </summary>
    public class AxisHomeEventArgs : EventArgs
    {
        #region Fields
        private string axisLabel;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AxisHomeEventArgs"/> class.
        /// </summary>
        /// <param name="label">The label of the axis that homed.</param>
        public AxisHomeEventArgs(string label)
        {
            axisLabel = label;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the label of the axis that homed.
        /// </summary>
        public string AxisLabel
        {
            get
            {
                return axisLabel;
            }
        }

        #endregion
    }
}
