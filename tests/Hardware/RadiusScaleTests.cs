using System.IO;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.RadiusScale;
using Ellalin.Metrology.Motion.Interfaces;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// The five-axis radius scale the builder makes from the component file, moving its Z
    /// coordinate system until the position instrument reads the wanted position.
    /// </summary>
    public class RadiusScaleTests
    {
        [Fact]
        public void MovesTheRadiusScaleToACustomPosition()
        {
            using (ConfigCopy copy = new ConfigCopy())
            {
                // The scale on the FocusZ coordinate system (id 0x23), read by its own position.
                string file = Path.Combine(copy.Folder, "config", "Instrument", "Instrument.config");
                File.WriteAllText(file, File.ReadAllText(file)
                    .Replace("<Key name=\"ZAxisId\" value=\"12\"/>", "<Key name=\"ZAxisId\" value=\"0x23\"/>")
                    .Replace("<Key name=\"DeviceReference\" value=\"Z\"/>", "<Key name=\"DeviceReference\" value=\"FocusZ\"/>"));

                using (InstrumentHardware hardware = InstrumentHardwareBuilder.MakeHardware(HardwareTestConfig.HardwareId))
                {
                    hardware.Initialize();
                    IRadiusScale scale = hardware.RadiusScaleController;
                    ((IAxis)hardware.Devices["Z"]).MoveToHome();
                    Assert.True(scale.HomeZAxis());
                    double start = scale.PositionInstrument.GetCurrentZAxisPosition(Unit.MilliMeters);

                    Assert.True(scale.GotoCustomPosition(start + 0.5, Unit.MilliMeters, false));
                    Assert.Equal(start + 0.5, scale.PositionInstrument.GetCurrentZAxisPosition(Unit.MilliMeters), 3);
                    hardware.Shutdown();
                }
            }
        }
    }
}
