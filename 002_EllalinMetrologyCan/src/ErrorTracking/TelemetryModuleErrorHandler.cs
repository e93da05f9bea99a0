namespace Ellalin.Metrology.Can.ErrorTracking {
    using System;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.ErrorHandling;

    /// <summary>
    /// A class that handles telemetry modules.
    /// </summary>
    public class TelemetryModuleErrorHandler: CanErrorHandler {
        private const int numberOfSensors = 8;
        private TelemetryModuleCanError[] sensorFaults = new TelemetryModuleCanError[numberOfSensors];

        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryModuleErrorHandler"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        public TelemetryModuleErrorHandler(CanNode node): base(node) {
        }

        /// <summary>
        /// Handles the Emergency Message.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void HandleEmergencyMessage(CanEmergencyMsg message) {
            if (message == null) {
                return;
            }

            int mfrCode = message.ManufacturerErrorField[3];

            switch (message.ErrorCode) {
                case 0x5030:
                    this.CreateErrors(message, ErrorCode.CpldModuleSensorFault,
                        "A fault has been detected on temperature sensor {0} on node {1:X}.", mfrCode);
                    break;
                case 0x5032:
                    this.CreateErrors(message, ErrorCode.CpldModuleSensorShort,
                        "A short has been detected on temperature sensor {0} on node {1:X}.", mfrCode);
                    break;
                case 0xF011:
                    this.CreateErrors(message, ErrorCode.CpldModuleSensorMaxLimit,
                        "Sensor {0} on node {1:X} has exceeded its maximum limit.", mfrCode);
                    break;
                    //DS301 Errors
                case 0x5031:
                default:
                    base.HandleEmergencyMessage(message);
                    break;
            }

            this.ClearErrors(mfrCode);
        }

        /// <summary>
        /// Updates the error status in the base class by reading CAN register.
        /// </summary>
        public override void UpdateErrorStatus() {
            try {
                uint cpldStatus = this.Node.CommunicationProfile.ManufacturerStatusRegister;
                byte[] cpldStatusBytes = BitConverter.GetBytes(cpldStatus);
                this.ClearErrors(cpldStatusBytes[3]);
                base.UpdateErrorStatus();
            }
                // It is possible we are coming up from the bootloader. We do not
                // have an active Object Dictionary at that point and this read request
                // will fail. Since we plan to refresh our error status once we finish the
                // normal bootup process, we just eat the exception.
            catch (SdoException) {
                //Allow to occur - This can happen when devices come back up from a bootloader 
                //and the OD is not initialized yet
            }
        }

        private void CreateErrors(CanEmergencyMsg message, ErrorCode errorCode, string format, int sensorStatus) {
            const int withinLimit = 0x01;
            int testBit = withinLimit;
            for (int i = 0; i < numberOfSensors; i++) {
                if (((sensorStatus & testBit) != 0) && (this.sensorFaults[i] == null)) {
                    Error error = new Error(Severity.Error, errorCode, RecoveryOption.None);
                    error.FormatMessage(format, i, this.Node.NodeId);
                    error.Source = this.Node;
                    error.Set();
                    this.sensorFaults[i] = new TelemetryModuleCanError(error, message);
                    this.InternalErrorTracker.Add(this.sensorFaults[i]);
                }
                testBit = testBit << 1;
            }
        }

        private void ClearErrors(int sensorStatus) {
            const int withinLimit = 0x01;
            int testBit = withinLimit;
            for (int i = 0; i < numberOfSensors; i++) {
                if (((sensorStatus & testBit) == 0) && (this.sensorFaults[i] != null)) {
                    IErrorHandlingEntry thErrorHandling = this.sensorFaults[i];
                    thErrorHandling.Error.Clear(RecoveryOption.None);
                    this.InternalErrorTracker.Remove(this.sensorFaults[i]);
                    this.sensorFaults[i] = null;
                }
                testBit = testBit << 1;
            }
        }
    }
}
