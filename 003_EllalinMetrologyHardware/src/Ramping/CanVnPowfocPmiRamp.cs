/*
 * Adds nothing to CanVnPowfocRamp; its constructor only calls the base one.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public class CanVnPowfocPmiRamp : CanVnPowfocRamp
    {
        public CanVnPowfocPmiRamp()
            : base()
        {
        }
    }
}
