/*
 * Lists monitor states from None (0) to CommunicationError (4).
 */
namespace Ellalin.Metrology.Hardware.Ups
{
    public enum UpsMonitorStatus
    {
        None = 0,
        NoDevice,
        Connected,
        Disconnected,
        CommunicationError
    }
}
