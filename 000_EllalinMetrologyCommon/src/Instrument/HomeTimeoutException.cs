namespace Ellalin.Metrology.Instrument.Interfaces
{
    using System;

    /// <summary>
    /// Signals that a device did not finish homing in time.
    /// </summary>
    [Serializable]
    public class HomeTimeoutException : MoveException
    {
        public HomeTimeoutException(string message)
            : base(message)
        {
        }
    }
}
