namespace Ellalin.Metrology.Instrument.Interfaces.Component
{
    /// <summary>
    /// Base class of hardware devices handed on by reference; HardwareDevice already derives from
    /// MarshalByRefObject, so this is the same contract under the name its subclasses use.
    /// </summary>
    public abstract class MarshalByRefHardwareDevice : HardwareDevice
    {
    }
}
