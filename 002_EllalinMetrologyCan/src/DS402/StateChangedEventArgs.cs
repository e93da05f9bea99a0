/*
 * Carries a node's state as a 16-bit unsigned value inside an EventArgs; the value is fixed at
 * construction and can only be read afterwards.
 */
using System;

namespace Ellalin.Metrology.Can.DS402 {
    /// <summary>
    /// EventArgs-derived class containing the node's current state.
    /// </summary>
    /// 
    public class StateChangedEventArgs : EventArgs {

        ushort currentState;

        [CLSCompliant(false)]
        public StateChangedEventArgs(UInt16 state) {
            currentState = state;
        }

        [CLSCompliant(false)]
        public UInt16 State {
            get { return currentState; }
        }
    }
}
