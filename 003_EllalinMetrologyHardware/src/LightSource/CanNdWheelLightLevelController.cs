using System;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.LightSource
{
    [ActivationFactory("CanNdWheel", false)]
    public class CanNdWheelLightLevelController :
        HardwareDevice, ILightLevelController
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CanNdWheelLightLevelController));

        #region Private variables
        private NDWheel _ndWheel = null;
        private Boolean _motorMovedAsync;
        #endregion Private variables

        /// <summary>
        /// Initializes a new instance of the CanNdWheelLightLevelController class.
        /// </summary>
        public CanNdWheelLightLevelController()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CanNdWheelLightLevelController class.
        /// </summary>
        /// <param name="configSection">Configuration data for the light level controller.</param>
        /// <param name="devices">The device collection is required to get reference to the CanOpenNetwork device.</param>
        public CanNdWheelLightLevelController(ConfigurationSection configSection, HardwareDeviceCollection devices)
            : this()
        {
            if (object.ReferenceEquals(configSection, null))
            {
                throw new System.ArgumentNullException("configSection",
                                                       "[CanNdWheelLightLevelController.ctor] configuration section is a null reference.");
            }

            if (object.ReferenceEquals(devices, null))
            {
                throw new System.ArgumentNullException("devices",
                                                       "[CanNdWheelLightLevelController.ctor] device collection e is a null reference.");
            }

            string networkDeviceRef = configSection.GetValue("NetworkReference");

            string deviceId = configSection.GetValue("DeviceReference");
            byte deviceNodeId = 0;
            if (deviceId != null)
            {
                deviceNodeId = Convert.ToByte(deviceId, 16);
            }

            if (deviceNodeId == 0)
            {
                throw new ArgumentException(
                    "ND Wheel light level controller configuration contains invalid reference to can nd wheel device.");
            }

            // Grab a reference to the CanOpenNetwork
            var canNetwork = devices[networkDeviceRef] as CanOpenNetwork;
            if (object.ReferenceEquals(canNetwork, null))
            {
                throw new ArgumentException(
                    "ND Wheel light level controller configuration contains invalid reference to can network.");
            }

            // Create light level matcher if required
            String matchingLightLevel = configSection.GetValue("LightLevelMatching");
            if (matchingLightLevel != null)
            {
                this._matcher = new LightLevelMatchingController(matchingLightLevel);
                this._matcher.RawLightLevelChanged += new EventHandler(this.MatchedLightLevelChanged);
            }

            // can bus mode
            var matchingNode = canNetwork.GetCanNode(deviceNodeId);
            this._ndWheel = matchingNode as NDWheel;

            // Setup feedback from Can network.
            this._ndWheel.MoveStart += this.NdWheelMoveStart;
            this._ndWheel.MoveComplete += this.NdWheelMoveComplete;
        }

        #region Public properties and access methods
        public NDWheel CanNdWheel
        {
            get
            {
                return _ndWheel;
            }
        }
        #endregion Public properties and access methods

        #region Can Positioning Feedback Notification
        /// <summary>
        /// Notifies the client of a move starting event.
        /// </summary>
        protected virtual void OnLightLevelChanging()
        {
            EventDispatcher.Fire(LightLevelChanging, this, EventArgs.Empty);
        }

        /// <summary>
        /// Notifies the client of a move complete event.
        /// </summary>
        /// <param name="e">The event arguments as a DoubleValueChangedEventArgs object.</param>
        protected virtual void OnLightLevelChanged(DoubleValueChangedEventArgs e)
        {
            EventDispatcher.Fire(LightLevelChanged, this, e);
        }

        /// <summary>
        /// Generic call back for recieveing ND Wheel move updates.
        /// </summary>
        private void NdWheelMoveStart( object sender, EventArgs e )
        {
            if ( Log.IsTraceEnabled )
            {
                string msg = string.Format( "ND Wheel move start." );
                Log.Trace( msg );
            }

            this.OnLightLevelChanging();
        }

        /// <summary>
        /// Generic call back for recieveing ND Wheel move updates.
        /// </summary>
        private void NdWheelMoveComplete(object sender, EventArgs e)
        {
            if (Log.IsTraceEnabled)
            {
                string msg = string.Format("ND Wheel move complete.");
                Log.Trace(msg);
            }

            this.OnLightLevelChanged(new DoubleValueChangedEventArgs(_ndWheel.TargetLightLevelPercent));
        }
        #endregion

        #region ILightSourceController Members
        private readonly LightLevelMatchingController _matcher;

        // This would normally setup a handler as a lambda expression except that the underlying
        // controller is in analysis and short-term don't want to leak file references there.
        void MatchedLightLevelChanged(object sender, EventArgs e)
        {
            this.LightLevel = this.LightLevelMatcher.RequestedLightLevelPercent;
        }

        private double GetLightLevel()
        {
            if ( this.LightLevelMatcher != null )
            {
                return this.LightLevelMatcher.RequestedLightLevelPercent;
            }

            return this._ndWheel.TargetLightLevelPercent;
        }

        private void SetLightLevel(double percent)
        {
            if (this.LightLevelMatcher != null)
            {
                this.LightLevelMatcher.RequestedLightLevelPercent = percent;
                percent = this.LightLevelMatcher.RawLightLevelPercent;
            }

            this._ndWheel.TargetLightLevelPercent = percent;
        }

        /// <summary>
        /// Gets and sets the light level in percent.
        /// Valid ranges from 0.0 to 1.0.
        /// The nd wheel take percentage values from 0 to 100.
        /// </summary>
        public double LightLevel
        {
            get
            {
                return this.GetLightLevel();
            }
            set
            {
                this.SetLightLevel( value );
            }
        }

        public bool IsStable
        {
            get { return !this._ndWheel.IsMoving; }
        }

        public LightLevelMatchingController LightLevelMatcher
        {
            get
            {
                return this._matcher;
            }
        }

        /// <summary>
        /// Event that gets raised when the light level is changing.
        /// </summary>
        public event EventHandler LightLevelChanging;

        /// <summary>
        /// Event that gets raised when the light level has changed.
        /// </summary>
        public event EventHandler<DoubleValueChangedEventArgs> LightLevelChanged;

        /// <summary>
        /// Implementation for IHardwareDevice.
        /// </summary>
        public IHardwareDevice HardwareDevice
        {
            get { return this._ndWheel; }
        }

        public double StepResolution
        {
            get
            {
                return Math.Max( 1.0 / ( this._ndWheel.MaxIntensityValue - this._ndWheel.MinIntensityValue ),
                                 1.0 / this._ndWheel.MaxTravel );
            }
        }

        public IAsyncResult BeginSetLightLevel( double percent, AsyncCallback callback, Object asyncState )
        {
            // Only move motor if different by 1 step otherwise it incurs an internal error.
            if ( !NumberComparer.ValueEqualsAbs( percent, this._ndWheel.TargetLightLevelPercent, this.StepResolution ) )
            {
                this._motorMovedAsync = true;
                return this._ndWheel.BeginSetLightLevel( percent, callback, asyncState );
            }
            else
            {
                // Don't need to do anything since we're at the desired position.
                AsyncResult result = new AsyncResult( callback, asyncState );
                result.SetAsCompleted( null, true ); // queue for completion
                return result;
            }
        }

        public void EndSetLightLevel(IAsyncResult asyncResult)
        {
            AsyncResult result = (AsyncResult)asyncResult;
            Boolean asyncResultRetVal;
            try
            {
                if ( this._motorMovedAsync )
                {
                    this._motorMovedAsync = false;
                    this._ndWheel.EndSetLightLevel( asyncResult );
                    asyncResultRetVal = true;
                }
                else
                {
                    result.EndInvoke( 20000, out asyncResultRetVal );
                }
            }
            catch ( MoveTimeoutException e )
            {
                throw new LightSourceException( "Error moving nd wheel, timed out.", e );
            }

            if ( !asyncResultRetVal )
            {
                string message = String.Format( "Error moving nd wheel, timed out after {0} ms.", 20000 );
                LightSourceException exception = new LightSourceException( message );
                result.SetAsCompleted( exception, false );
                throw exception;
            }
        }
        #endregion
    }
}
