/*
 * Event arguments that give handlers one received EllalinCanEmergency, set once in the constructor
 * and exposed read-only through Emergency.
 */
namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    using System;

    public class EllalinCanEmcyReceivedEventArgs : EventArgs
    {
        private EllalinCanEmergency canEmcy;

        public EllalinCanEmcyReceivedEventArgs(EllalinCanEmergency emcy)
        {
            canEmcy = emcy;
        }

        public EllalinCanEmergency Emergency 
        { 
            get { return this.canEmcy; }
        }
    }
}
