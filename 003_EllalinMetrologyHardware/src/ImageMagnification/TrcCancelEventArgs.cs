#region Using Directives

using System;

#endregion // Using Directives

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    /// <summary>
    /// A cancelable event arguments instance for the tubelens removal event...
    /// </summary>
    public class TrcCancelEventArgs : EventArgs
    {
        private TrcPoint point;
        private bool cancel;

        /// <summary>
        /// Constructs the cancel event args.
        /// </summary>
        /// <param name="trc">Tube lens information.</param>
        public TrcCancelEventArgs(TrcPoint trc)
        {
            point = trc;
        }


        /// <summary>
        /// Gets the tube lens info.
        /// </summary>
        public TrcPoint Trc
        {
            get { return point; }
        }


        /// <summary>
        /// Gets or Sets the flag to cancel this operation.
        /// </summary>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
    }
}
