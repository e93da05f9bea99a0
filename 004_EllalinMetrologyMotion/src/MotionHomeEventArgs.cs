using System;
using System.Collections.Generic;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// Defines event arguments for the AxisHomeEvent delegate.
    /// </summary>
    public class MotionHomeEventArgs : EventArgs
    {
        #region Fields
        private string[] axisLabels;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MotionHomeEventArgs"/> class.
        /// </summary>
        /// <param name="labels">The labels of the axis that homed.</param>
        public MotionHomeEventArgs(string[] labels)
        {
            if (object.Equals(null, labels))
            {
                throw new ArgumentNullException("labels");
            }
            axisLabels = new string[labels.Length];
            labels.CopyTo(axisLabels, 0);
        }
        #endregion

        #region Methods

        public string[] Labels()
        {
            string[] retVal = new string[axisLabels.Length];
            axisLabels.CopyTo(retVal, 0);
            return retVal;
        }
        #endregion
    }
}
