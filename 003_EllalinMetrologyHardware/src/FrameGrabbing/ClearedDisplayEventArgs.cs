/*
 * Event data that carries the Window2D tied to a cleared display. The window is fixed at
 * construction and read back through Window, which returns exactly what was passed in, null
 * included.
 */
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    using System;
    
    using Ellalin.Metrology.Analysis.Interop;

    /// <summary>
    /// This class represents arguments associated with clearing of a display (grabber).
    /// </summary>
    public class ClearedDisplayEventArgs : EventArgs
    {
        #region Data Members

        /// <summary>
        /// Starts as null and is always overwritten by the constructor argument.
        /// </summary>
        private Window2D window = null;
        
        #endregion Data Members

        #region Object & Object Factory Management

        /// <summary>
        /// Constructor for ClearedDisplayEventArgs.
        /// </summary>
        public ClearedDisplayEventArgs( Window2D window )
        {
            this.window = window;
        }  
        #endregion Object & Object Factory Management

        #region Public Properties

        /// <summary>
        /// Gets the analyzed window for this set of event arguments
        /// </summary>
        public Window2D Window
        {
            get{return this.window;}
        }
        #endregion Public Properties
    }
}
