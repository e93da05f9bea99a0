/*
 * Result codes for storage operations; NoError is 0, and each other member names a failure with a
 * fixed, non-consecutive number.
 */
namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public enum StorageErrorCode
    {
        NoError = 0,
        ArgumentNull = 1,
        DataFilerNotFound = 9,
        FileDoesNotExist = 18,
        DuplicateLinkName = 17,
        InvalidIndex = 24,
        PathDoesNotExist = 32,
        ReadFailure = 35,
        WriteFailure = 39,
        Internal = 21,
        Unknown = 99,
    }
}
