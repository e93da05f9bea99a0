/*
 * Event data holding a single BridgeStates value, set in the constructor and exposed through a
 * read-only property.
 */
using System;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    public class BridgeStateChangedEventArgs : EventArgs
    {
        private BridgeStates state;

        public BridgeStateChangedEventArgs(BridgeStates state)
        {
            this.state = state;
        }
        
        public BridgeStates State
        {
            get { return state; }
        }
    }
}
