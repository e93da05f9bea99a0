using System;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Reports a changed DS402 mode of operation.
    /// </summary>
    public class ModeOfOperationChangedEventArgs : EventArgs
    {
        private readonly ModesOfOperation mode;

        public ModeOfOperationChangedEventArgs(ModesOfOperation mode)
        {
            this.mode = mode;
        }

        public ModesOfOperation Mode
        {
            get { return this.mode; }
        }
    }
}
