namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    /// @brief
    /// Specifies options for opening and closing the underlying file stream.
    public enum DataFilerAccess
    {
        Write = 1,
        Read = 0,
        AppendOrCreate = 2,
        AppendMustExist = 3
    }
}
