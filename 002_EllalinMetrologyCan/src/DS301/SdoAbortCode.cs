/*
 * SDO abort reasons whose values are the 32-bit CANopen abort codes. The high 16 bits group them:
 * 0x0503 and 0x0504 for transfer protocol faults, 0x0601 to 0x0609 for object access and parameter
 * faults, and 0x0800 for general and transfer errors. The largest, 0x08000023, still fits a signed
 * int.
 */
#region Using Directives

using System.ComponentModel;

#endregion

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Possible SDO errors communicating with a CAN Device.
    /// </summary>
    public enum SdoAbortCode
    {
        /// <summary>
        /// None is 0 and is not a protocol code; it stands for no abort.
        /// </summary>
        None = 0,
        [Description("Toggle bit not alternated")] ToggleBit = 0x05030000,
        SdoTimeout = 0x05040000,
        ClientServerCmdSpecifier = 0x05040001,
        BlockSize = 0x05040002,
        SequenceNumber = 0x05040003,
        Crc = 0x05040004,
        OutMemory = 0x05040005,
        UnsupportedAccess = 0x06010000,
        WriteOnlyRead = 0x06010001,
        ReadOnlyWrite = 0x06010002,
        DoesNotExist = 0x06020000,
        PdoMapping = 0x06040041,
        PdoLengthMapping = 0x06040042,
        ParameterIncompatible = 0x06040043,
        DeviceIncompatible = 0x06040047,
        HardwareError = 0x06060000,
        ParameterLength = 0x06070010,
        ParameterLengthHigh = 0x06070012,
        ParameterLengthLow = 0x06070013,
        /// <summary>
        /// The code IDS301CommunicationProfile names for reading past the stored errors.
        /// </summary>
        SubIndex = 0x06090011,
        ParameterValue = 0x06090030,
        ParameterValueHigh = 0x06090031,
        ParameterValueLow = 0x06090032,
        MaxLessThanMin = 0x06090036,
        GeneralError = 0x08000000,
        DataTransfer = 0x08000020,
        DataTransferLocal = 0x08000021,
        DataTransferState = 0x08000022,
        ObjectDictionaryGeneration = 0x08000023,
    }
}
