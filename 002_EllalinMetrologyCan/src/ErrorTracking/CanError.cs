namespace Ellalin.Metrology.Can.ErrorTracking
{
    using System;
    using Metrology.ErrorHandling;
    using Metrology.Can.DS301;

    /// <summary>
    /// Represents a Canbus error.
    /// </summary>
    public class CanError : IErrorHandlingEntry, ICanError
    {
        private readonly Error error;
        private readonly EmcyErrorRegister errorRegister;
        private readonly CanEmergencyMsg emergencyMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="CanError"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="message">The message.</param>
        [System.CLSCompliant(false)]
        public CanError(Error error, CanEmergencyMsg message)
        {
            this.error = error;
            this.emergencyMessage = message;

            if (this.emergencyMessage != null)
                this.errorRegister = this.emergencyMessage.ErrorRegister;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanError"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="message">The message.</param>
        /// <param name="register">The register.</param>
        [System.CLSCompliant(false)]
        public CanError(Error error, CanEmergencyMsg message, EmcyErrorRegister register)
        {
            this.error = error;
            this.emergencyMessage = message;
            this.errorRegister = register;
        }

        #region ICanError

        public Severity ErrorSeverity
        {
            get
            {
                if (error != null)
                    return error.Severity;
                else
                    return Severity.NonRecoverable;
            }
        }

        public CanErrorCode ErrorCode
        {
            get
            {
                CanErrorCode error = CanErrorCode.CanBridgeError; //default
                if (this.error != null)
                {
                    try
                    {
                        string errorMessage = this.error.Code.ToString();
                        if (Enum.IsDefined(typeof(CanErrorCode), errorMessage))
                            error = (CanErrorCode)Enum.Parse(typeof(CanErrorCode), errorMessage);
                    }
                    catch (ArgumentException)
                    {
                        //not all possible errors codes have been mapped. default will be used.
                    }
                }
                return error;
            }
        }

        public EmcyErrorRegister ErrorRegister
        {
            get { return this.errorRegister; }
        }

        public CanEmergencyMsg EmergencyMessage
        {
            get { return this.emergencyMessage; }
        }

        Error IErrorHandlingEntry.Error
        {
            get { return this.error; }
        }
        #endregion
    }
}
