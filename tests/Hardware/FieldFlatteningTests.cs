using System;
using System.IO;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.FieldFlattening;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// Field flattening with the flattener the builder makes from the sample configuration as
    /// shipped: its dictionary names a dark reference and a system error measurement, the scalar
    /// matrix is built from them, and a flattened matrix is returned.
    /// </summary>
    public class FieldFlatteningTests
    {
        private static DoubleMatrix2D Measurement(Func<int, int, double> value)
        {
            DoubleMatrix2D matrix = new DoubleMatrix2D(4, 3);
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    matrix[row, col] = value(row, col);
                }
            }
            return matrix;
        }

        [Fact]
        public void FlattensAMatrixWithTheScalarBuiltFromTheShippedDarkReferenceAndSystemError()
        {
            using (ConfigCopy copy = new ConfigCopy())
            using (InstrumentHardware hardware = InstrumentHardwareBuilder.MakeHardware(HardwareTestConfig.HardwareId))
            {
                FieldFlattener flattener = hardware.FieldFlattener;
                FlatteningConditions conditions = new FlatteningConditions("MI10", "Z10", 4, 3, 1, 1);

                DoubleMatrix2D flattened = flattener.GetFlattenedDoubleMatrix(Measurement((r, c) => c < 2 ? 3 : 5), conditions);

                Assert.NotNull(flattened);
                Assert.Equal(flattened[0, 0], flattened[2, 3], 6);
                string scalar = flattener.Dictionary.GetScalarFilePath(conditions);
                Assert.Equal(Path.Combine(copy.Folder, "config", "Instrument", "FieldFlattening"), Path.GetDirectoryName(scalar));
                Assert.True(File.Exists(scalar));
            }
        }
    }
}
