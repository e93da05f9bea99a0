using Ellalin.Metrology.Common.ErrorHandling;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// EllalinCanEmergency object containing the CAN EMCY Message and Bridge communication error.
    /// </summary>
    public class EllalinCanEmergency
    {
        #region Fields

        private BridgeErrorEventType errorType;
        private BridgeErrorCode bridgeError;
        private CanEmergencyMsg emergencyMessage;

        #endregion

        #region Constructor

        /// <summary>Initializes an instance of EllalinCanEmergency</summary>
        public EllalinCanEmergency(BridgeErrorEventType errType, BridgeErrorCode bridgeError, CanEmergencyMsg emcyMsg)
        {
            this.errorType = errType;
            this.bridgeError = bridgeError;
            this.emergencyMessage = emcyMsg;
        }

        #endregion

        #region Public Properties

        /// <summary>Gets the ErrorType of the EllalinCanEmergency</summary>
        public BridgeErrorEventType ErrorType
        {
            get { return this.errorType; }
        }

        /// <summary>Gets the BridgeError of the EllalinCanEmergency</summary>
        public BridgeErrorCode BridgeError
        {
            get { return this.bridgeError; }
        }

        /// <summary>Gets the CAN EMCY Message of the EllalinCanEmergency</summary>
        public CanEmergencyMsg EmcyMsg
        {
            get { return this.emergencyMessage; }
        }

        /// <summary>Gets the node Id of the CAN EMCY Message</summary>
        public byte NodeId
        {
            get { return this.emergencyMessage.NodeId; }
        }
        #endregion
    }

}
