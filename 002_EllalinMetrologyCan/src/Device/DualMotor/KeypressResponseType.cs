/*
 * Keypress response selector with two explicit values, 0 and 1.
 */
namespace Ellalin.Metrology.Can.Device.DualMotor
{
    public enum KeypressResponseType
    {
        KeypressDuration = 0,
        TorqueModeTimeout = 1,
    }
}
