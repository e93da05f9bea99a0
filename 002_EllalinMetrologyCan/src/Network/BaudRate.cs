namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// Enumerates the bit rates, in kbit/s, supported on the Can bus.
    /// </summary>
    public enum BaudRate
    {
        BaudRate1000 = 0,
        BaudRate800 = 1,
        BaudRate500 = 2,
        BaudRate250 = 3,
        BaudRate125 = 4,
        BaudRate100 = 5,
        BaudRate50 = 6,
        BaudRate20 = 7,
        BaudRate10 = 8
    }
}
