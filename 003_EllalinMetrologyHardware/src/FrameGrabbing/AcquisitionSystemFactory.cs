using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.FrameGrabbing;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    /// <summary>
    /// Responsible for encapsulating the creation of a frame grabber.  This
    /// class expects to be passed an interpreted version of the configuration
    /// that describes the attributes of the frame grabber.
    /// </summary>
    public class AcquisitionSystemFactory : InfiniteLifetimeMbrObject, IAcquisitionSystemFactory
    {
        private IAcquisitionSystem acquisitionSystem = null;

        #region Public Properties

        [CLSCompliant(false)]
        public IAcquisitionSystem AcquisitionSystem
        {
            get
            {
                return this.acquisitionSystem;
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void BuildAcquistionSystem(ConfigurationSettings config, HardwareInfo hardwareInformation)
        {
            this.acquisitionSystem = AcquisitionSystemBuilder.BuildAcquisitionSystem(config, hardwareInformation);
            return;
        }
        #endregion Public Methods
    }
}
