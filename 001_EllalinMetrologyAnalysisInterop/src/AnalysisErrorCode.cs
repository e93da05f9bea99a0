/*
 * Result codes for analysis calls, grouped by numeric range: 0 for success, low values for general
 * failures, the 20s for parameters, the 30s for windows, the 40s for units and the 50s for file
 * input and output.
 */
namespace Ellalin.Metrology.Analysis.Interop
{
    public enum AnalysisErrorCode
    {
        InsufficientPhaseDiversity = 59,
        OutOfDiskSpace = 58,
        CouldNotOpenFile = 57,
        InvalidOperation = 56,
        ErrorWritingFile = 55,
        NotADataFile = 54,
        CorruptDataFile = 53,
        PrematureEof = 52,
        ErrorReadingFile = 51,
        FileNotFound = 50,
        IncompatibleUnits = 42,
        InvalidUnit = 41,
        InvalidConversion = 40,
        WindowsMismatched = 33,
        WindowsDisjoint = 32,
        WindowTooSmall = 31,
        ImproperWindows = 30,
        OutOfRangeParam = 22,
        InvalidParam = 21,
        BadParam = 20,
        UnableToCalculate = 6,
        NotImplemented = 5,
        NotEnoughData = 4,
        NoMem = 3,
        AllBadData = 1,
        NoError = 0,
        /// <summary>
        /// Internal is 2 even though it is listed last; because every value is explicit, reordering
        /// members never changes a code.
        /// </summary>
        Internal = 2,
    }
}
