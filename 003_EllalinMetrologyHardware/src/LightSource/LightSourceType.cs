namespace Ellalin.Metrology.Hardware.LightSource
{
    public enum LightSourceType
    {
        /// <summary>
        /// Enumeration Value that specifies the unknown light source  source type.
        /// </summary>
        Unknown,
        /// <summary>
        /// Enumeration Value that specifies the white light source  source type.
        /// </summary>
        White,
        /// <summary>
        /// Enumeration Value that specifies the LED source type.
        /// </summary>
        Led,
        /// <summary>
        /// Enumeration Value that specifies the laser diode source type.
        /// </summary>
        Diode,
        /// <summary>
        /// Enumeration Value that specifies the other laser source type.
        /// </summary>
        Laser
    }
}
