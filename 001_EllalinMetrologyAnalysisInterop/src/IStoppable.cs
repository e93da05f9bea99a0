namespace Ellalin.Metrology.Analysis.Interop
{
    /// @brief
    /// Callbacks we can call.
    public interface IStoppable
    {
        void Stop();

        bool IsRunning { get; }
    }
}
