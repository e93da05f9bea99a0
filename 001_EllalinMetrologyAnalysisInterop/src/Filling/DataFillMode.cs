namespace Ellalin.Metrology.Analysis.Interop.Filling
{
    /// <summary>
    /// This enumeration defines how connection regions should be filled with invalid data.
    /// It is not unsual for connect to connect successfully by leaving holes in data specified as invalid.
    /// </summary>
    public enum DataFillMode
    {
        SizeLimit,
        FillEnclosed,
        FillWindow,
    }
}
