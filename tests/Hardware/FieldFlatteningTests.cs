using System;
using System.IO;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.FieldFlattening;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// Field flattening with the flattener the builder makes: dark reference and system error
    /// matrices from measurements, the scalar matrix built from them, and a flattened matrix.
    /// </summary>
    public class FieldFlatteningTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "flattening_" + Guid.NewGuid().ToString("N"));

        public FieldFlatteningTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "FieldFlattening"));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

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
        public void FlattensAMatrixWithTheScalarBuiltFromDarkReferenceAndSystemError()
        {
            using (InstrumentHardware hardware = HardwareTestConfig.Make())
            {
                FieldFlattener flattener = hardware.FieldFlattener;
                FlatteningConditions conditions = new FlatteningConditions("MI10", "Z10", 4, 3, 1, 1);
                FlatteningMatrix idr = new FlatteningMatrix(Measurement((r, c) => 1), conditions, FlatteningMatrixType.DarkReference);
                FlatteningMatrix ise = new FlatteningMatrix(Measurement((r, c) => c < 2 ? 3 : 5), conditions, FlatteningMatrixType.SystemError);
                string idrFile = Path.Combine(folder, "idr.datx");
                string iseFile = Path.Combine(folder, "ise.datx");
                idr.SaveMatrixAsDataFile(idrFile);
                ise.SaveMatrixAsDataFile(iseFile);
                flattener.Dictionary.DictionaryFilePath = Path.Combine(folder, "FieldFlattening.xml");
                flattener.Dictionary.SetIdrMatrixLocation(conditions, idrFile);
                flattener.Dictionary.SetIseMatrixLocation(conditions, iseFile);
                flattener.FieldFlatten = true;

                DoubleMatrix2D flattened = flattener.GetFlattenedDoubleMatrix(Measurement((r, c) => c < 2 ? 3 : 5), conditions);

                Assert.NotNull(flattened);
                Assert.Equal(flattened[0, 0], flattened[2, 3], 6);
                Assert.True(File.Exists(flattener.Dictionary.GetScalarFilePath(conditions)));
            }
        }
    }
}
