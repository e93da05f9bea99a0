namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// Callback prototype disposal for managed objects that will throw
    /// when an undisposed object is finalized.
    /// </summary>
    /// <param name="obj">
    /// This is the undisposed object resurrected.
    /// </param>
    public delegate void OnDisposing(object obj);
}
