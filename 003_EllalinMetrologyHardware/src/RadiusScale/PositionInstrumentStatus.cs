/*
 * Lists position instrument status codes. NoError is zero and each later member counts up by one,
 * so UnkownError is 1 and VsyncError is 14.
 */
namespace Ellalin.Metrology.Hardware.RadiusScale
{
    public enum PositionInstrumentStatus
    {
        NoError = 0,
        UnkownError,        

        BeamBreak,
        TapeContactLost,
        PowerLoss,
        Fault,
        AQuadBLost,

        DigitalFilterError,
        InterpolatorOverflow,
        PositionOverflow,
        QuadratureVelocityError,
        DllLocked,
        LaserLocked,
        SystemError,
        VsyncError,
    }
}
