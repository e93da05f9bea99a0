/*
 * Carries one ICanError to handlers of a CAN error event; the error is fixed at construction and
 * readable afterward.
 */
using System;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    public class CanErrorEventArgs : EventArgs
    {
        #region private member variables

        private ICanError error;

        #endregion private member variables

        #region constructors

        public CanErrorEventArgs(ICanError error)
        {
            // No null check is made, so a null error is passed on as given.
            this.error = error;
        }

        #endregion constructors

        #region public member methods

        public ICanError Error
        {
            get
            {
                return error;
            }
        }

        #endregion public member methods
    }
}
