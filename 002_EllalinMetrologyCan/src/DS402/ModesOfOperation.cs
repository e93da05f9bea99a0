#region Using Directives

using Ellalin.Metrology.Can.DS402;

#endregion

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Modes of operation supported by the Interferometric Absolute Encoder Interface.
    /// </summary>
    public enum ModesOfOperation
    {
        Unknown = -1,
        Invalid = 0,
        ProfilePositionMode = 1,
        VelocityMode = 2,
        ProfileVelocityMode = 3,
        TorqueProfileMode = 4,
        HomingMode = 6,
        InterpolatedPositionMode = 7
    }
}
