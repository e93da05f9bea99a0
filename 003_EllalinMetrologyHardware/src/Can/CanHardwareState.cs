using System;

namespace Ellalin.Metrology.Hardware.Can
{
    /// <summary>
    /// Locks down the essential functions of a Can hardware state.
    /// </summary>
    [Serializable]
    public abstract class CanHardwareState
    {
        [NonSerialized] private CanHardware hardware;

        /// <summary>
        /// Establish the initial state of the hardware.
        /// </summary>
        public abstract void Initialize();

        public abstract void Start();

        public abstract void Stop();

        public abstract void Shutdown();

        public abstract HardwareState State { get; }

       

        protected CanHardwareState(CanHardware hardware)
        {
            this.hardware = hardware;
        }

        protected CanHardware Hardware
        {
            get { return hardware; }
        }
    }
}
