/*
 * Declares a device that accepts a Ftpsi ramp specification.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IFtpsiRampDevice
    {
        void SetFtpsiRamp(FtpsiRampSpecification rampSpecification);
    }
}
