/*
 * Gives wand buttons explicit codes: None is 0, the buttons take 1 to 12, and Repeat stands apart
 * at 255.
 */
namespace Ellalin.Metrology.Hardware.Wand
{
    public enum WandButtons
    {
        None = 0,
        AlignView = 1,
        Measure = 2,
        Escape = 3,
        FocusDown = 4,
        FocusUp = 5,
        ZoomDown = 6,
        ZoomUp = 7,
        Spot = 8,
        Ring = 9,
        Back = 10,
        Next = 11,
        OK = 12,
        Repeat = 255,
    }
}
