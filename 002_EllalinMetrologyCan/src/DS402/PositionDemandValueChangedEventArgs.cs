/*
 * Carries one integer position demand value to event handlers; it is set in the constructor and
 * read-only afterwards.
 */
using System;

namespace Ellalin.Metrology.Can.DS402
{
    public class PositionDemandValueChangedEventArgs : EventArgs
    {
        #region Fields

        private int posDemandVal;

        #endregion

        #region Constructors

        public PositionDemandValueChangedEventArgs(int positionDemandValue)
        {
            this.posDemandVal = positionDemandValue;
        }

        #endregion

        #region Public Properties

        public int PositionDemandValue
        {
            get
            {
                return posDemandVal;
            }
        }

        #endregion
    }
}
