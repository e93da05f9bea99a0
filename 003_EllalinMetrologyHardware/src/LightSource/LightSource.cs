namespace Ellalin.Metrology.Hardware.LightSource
{
    /// <summary>
    /// One light source of the instrument: its description and the controllers that switch it,
    /// set its level and attenuate its beam (each may be absent).
    /// </summary>
    public class LightSource
    {
        private readonly string deviceIdString;
        private readonly LightSourceInfo info;
        private readonly ILightSourceController sourceController;
        private readonly ILightLevelController lightLevelController;
        private readonly IBeamAttenuator beamAttenuator;

        public LightSource(string id, LightSourceInfo info, ILightSourceController sourceController,
                           ILightLevelController lightLevelController, IBeamAttenuator beamAttenuator)
        {
            this.deviceIdString = id;
            this.info = info;
            this.sourceController = sourceController;
            this.lightLevelController = lightLevelController;
            this.beamAttenuator = beamAttenuator;
        }

        /// <summary>
        /// The configured id, as a number (0 when the id is not a number).
        /// </summary>
        public int DeviceId
        {
            get
            {
                int id;
                return int.TryParse(this.deviceIdString, out id) ? id : 0;
            }
        }

        public string DeviceIdString
        {
            get { return this.deviceIdString; }
        }

        public LightSourceInfo Info
        {
            get { return this.info; }
        }

        public ILightSourceController SourceController
        {
            get { return this.sourceController; }
        }

        public ILightLevelController LightLevelController
        {
            get { return this.lightLevelController; }
        }

        public IBeamAttenuator BeamAttenuator
        {
            get { return this.beamAttenuator; }
        }
    }
}
