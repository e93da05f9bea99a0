namespace Ellalin.Metrology.Motion.Acs
{
    /// <summary>
    /// Represents error codes of the ACS drivers.
    /// </summary>
    public enum AcsErrorCode
    {
        /// <summary>
        /// Unknown
        /// </summary>
        InvalidErrorCode = -1,
        /// <summary>
        /// No error
        /// </summary>
        None = 0,
        /// <summary>
        /// No such file or directory - some file does not exist
        /// </summary>
        NoSuchFileOrDirectory = 102,
        /// <summary>
        /// Invalid file handle
        /// </summary>
        InvalidFileHandle = 109,
        /// <summary>
        /// Permission denied while accessing a file
        /// </summary>
        FilePermissionDenied = 113,
        /// <summary>
        /// Failed to open one of log files
        /// </summary>
        CannotOpenLogFile = 122,
        /// <summary>
        /// Number of files, the OS allows to open simultaneousely, is exceeded
        /// </summary>
        TooManyOpenFiles = 124,
        /// <summary>
        /// Not enough space on the disk to complete the operation
        /// </summary>
        NoSpaceLeftOnDevice = 128,
        /// <summary>
        /// A timeout interval hes expired while waiting for some operation
        /// </summary>
        TimeoutExpired = 130,
        /// <summary>
        /// Failed to initialize a communication stuff
        /// </summary>
        CommunicationInitializationFailure = 132,
        /// <summary>
        /// Inetnal error
        /// </summary>
        CreatingCommunicationObjectFailure = 133,
        /// <summary>
        /// A communication handle provided is invalid
        /// </summary>
        InvalidCommunicationHandle = 134,
        /// <summary>
        /// Failed to allocate a new communication channel
        /// </summary>
        AllChannelsAreBusy = 135,
        /// <summary>
        /// Incorrect name of a log file
        /// </summary>
        InvalidNameOfLogFile = 136,
        /// <summary>
        /// A reply, received from the controller, is longer than expected
        /// </summary>
        ReceivedMessageIsTooLong = 137,
        /// <summary>
        /// A program string is now allowed to be longer than 255 characters
        /// </summary>
        ProgramStringIsTooLong = 138,
        /// <summary>
        /// Parameters of a method are invalid
        /// </summary>
        MethodParametersAreInvalid = 139,
        /// <summary>
        /// A history buffer is closed
        /// </summary>
        HistoryBufferIsClosed = 140,
        /// <summary>
        /// A variable name is undefined
        /// </summary>
        UnspecifiedNameOfVariable = 141,
        /// <summary>
        /// An index, used to access an array item, is incorrect
        /// </summary>
        ErrorInIndexSpecification = 142,
        /// <summary>
        /// A reply from the controller hes less items than expected
        /// </summary>
        ControllerReplyContainsLessValuesThanExpected = 143,
        HistoryBufferInitializationError = 147,
        /// <summary>
        /// A buffer of unsolicited messages is closed
        /// </summary>
        UnsolicitedMessagesBufferIsClosed = 150,
        /// <summary>
        /// Failed to register a callback method
        /// </summary>
        CallbackRegistrationError = 151,
        /// <summary>
        /// A callback method is already registgered
        /// </summary>
        CallbackMethodAlreadyInstalled = 152,
        /// <summary>
        /// A checksum, calculated by the host, is different from a checksum, calculated by the controller
        /// </summary>
        IncorrectControllerResponseChecksum = 153,
        /// <summary>
        /// Inetnal error
        /// </summary>
        InvalidControllerRepliesSequence = 154,
        /// <summary>
        /// An error while waiting for an event
        /// </summary>
        WaitForSingleObjectError = 155,
        /// <summary>
        /// Failed to initialize a buffer for unsolicited messages
        /// </summary>
        UnsolicitedMessagesBufferInitializationError = 157,
        /// <summary>
        /// Failed to send a message through a communication channel
        /// </summary>
        CannotSendToSpecifiedCommunicationChannel = 162,
        /// <summary>
        /// Failed to receive a message through a communication channel
        /// </summary>
        CannotReceiveFromSpecifiedCommunicationChannel = 163,
        /// <summary>
        /// Inetnal error
        /// </summary>
        SendingOfTheChainFailed = 164,
        /// <summary>
        /// An inetnal thread local storage error
        /// </summary>
        ThreadLocalStorageError = 179,
        /// <summary>
        /// A driver of the SPiiPlus PCI is not initialized
        /// </summary>
        PciDriverInitializationError = 180,
        /// <summary>
        /// Invalid acffress of a DPRAM
        /// </summary>
        CannotAccessDpram = 190,
        /// <summary>
        /// A device drievr of the SPiiPlus PCI is not initialized
        /// </summary>
        DeviceDriverActivationProblem = 191,
        /// <summary>
        /// A DPRAM address is out of a valid range
        /// </summary>
        InvalidDpramAddress = 192,
        /// <summary>
        /// A version of BIOS of a SPiiPlus simulator does not support a DPRAM communication
        /// </summary>
        SimulatorVersionDoesNotSupportDpram = 193,
        /// <summary>
        /// SPiiPlus PCI hardware is not recognized by the PC
        /// </summary>
        SpiiPlusPciHardwareProblem = 194,
        /// <summary>
        /// Failed to detect an interrupt signal from the device
        /// </summary>
        NoInterrupt = 502,
        /// <summary>
        /// Detected interrupt period is out of a valid range
        /// </summary>
        InterruptPeriod = 504,
        /// <summary>
        /// Failed to create an event object for an interrupt notification
        /// </summary>
        NoInterruptNotificationEvent = 506,
        /// <summary>
        /// Failed to read a value from the SpiiPlus PCI boards DPRAM
        /// </summary>
        SpiiFailure = 508,
        /// <summary>
        /// Array index definition is incorrect
        /// </summary>
        ArrayIndexDefinitionError = 601,
        /// <summary>
        /// A communication channel for the given handle is opened
        /// </summary>
        CommunicationChannelAlreadyOpen = 602,
        /// <summary>
        /// Argument type is incorrect
        /// </summary>
        ArgumentValueHasIncorrectType = 603,
        /// <summary>
        /// A value has not been initialized yet
        /// </summary>
        ArgumentValueNotInitialized = 604,
        /// <summary>
        /// Internal controller error. For further information refer to th controller’s help
        /// </summary>
        ControllerError = 1000,
    }
}
