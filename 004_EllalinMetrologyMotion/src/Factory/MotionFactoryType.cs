namespace Ellalin.Metrology.Motion.Factory
{
    /// <summary>
    /// Provides an enumeration of motion types.
    /// </summary>
    public enum MotionFactoryType
    {
        Custom = 0,
        EllalinCan = 1,
        EllalinAcs = 2,
        EllalinDirectInput = 3,
        EllalinVirtual = 4,
        EllalinSimulated = 5,
        EllalinComotion = 6
    }
}
