/*
 * Round-trips a matrix and its data context through a saved measurement file, checks how opening a
 * missing file fails, and turns matrices and frames into bitmaps. Each test gets its own directory
 * under the temp path, made in the constructor and deleted with its contents in Dispose. Storage
 * is reached only through DataFilerFactory, and the surface is read back through the measurement
 * element that the filer returns.
 */
using System;
using System.Drawing;
using System.IO;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Storage;
using Xunit;

namespace Ellalin.Metrology.Tests.AnalysisInterop
{
    public class StorageAndImageTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the GUID gives every test a separate
        /// directory.
        /// </summary>
        readonly string directory = Path.Combine(Path.GetTempPath(), "analysis-interop-" + Guid.NewGuid().ToString("N"));

        public StorageAndImageTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        [Fact]
        public void MatrixSavedAsMeasurementReadsBackEqualWithItsAttributes()
        {
            string path = Path.Combine(directory, "flat.xml");
            using (var surface = new DoubleMatrix2D(1, 2, 3, 2))
            {
                surface.Fill(0.1);
                // A value with no short decimal form, together with a no-data cell, checks that
                // the file keeps full double precision and the no-data marker.
                surface[1, 3] = -1.0 / 3.0;
                surface[2, 4] = DoubleWindow2D.NoDataVal;
                var context = new DataContext();
                context.DataAttributes.SetData("Comment", "field flattening at 20 C");
                // The attributes use three types (string, int, double), so the read-back also
                // checks that each keeps its type.
                context.DataAttributes.SetData("Average", 3);
                context.DataAttributes.SetData("Scale", 1.0 / 3.0);
                // SaveMeas writes both the surface and the context's attributes to the one file.
                DataFilerFactory.SaveMeas(path, surface, context);

                using (DataFiler filer = DataFilerFactory.Open(path, DataFilerAccess.Read))
                using (var read = new DoubleMatrix2D())
                {
                    Assert.True(filer.ContainsDataElement(DataElementCategory.Measurement));
                    // Fetching by category returns a general element, which is cast to reach the
                    // surface and context reads.
                    var element = filer.GetDataElement(DataElementCategory.Measurement) as MeasurementElement;
                    Assert.True(element.HasSurface);
                    var readContext = new DataContext();
                    element.GetDataContext(readContext);
                    element.ReadSurface(read);
                    // The second argument to GetData is the default, and its type picks the type
                    // the value is read as.
                    Assert.Equal("field flattening at 20 C", readContext.DataAttributes.GetData("Comment", string.Empty));
                    Assert.Equal(3, readContext.DataAttributes.GetData("Average", 0));
                    Assert.Equal(1.0 / 3.0, readContext.DataAttributes.GetData("Scale", 0.0));
                    // The window origin must survive along with the values, and Raw compares every
                    // stored cell.
                    Assert.Equal(surface.RowStart, read.RowStart);
                    Assert.Equal(surface.ColStart, read.ColStart);
                    Assert.Equal(surface.Raw, read.Raw);
                }
            }
        }

        [Fact]
        public void OpeningAMissingFileThrowsOrReturnsNull()
        {
            string path = Path.Combine(directory, "missing.xml");
            Assert.Throws<StorageException>(() => DataFilerFactory.Open(path, DataFilerAccess.Read));
            // Passing false as the third argument turns the missing-file exception into a null
            // result.
            Assert.Null(DataFilerFactory.Open(path, DataFilerAccess.Read, false));
        }

        [Fact]
        public void MatrixBecomesABitmapOfItsSize()
        {
            using (var m = new DoubleMatrix2D(5, 3))
            using (var converter = new MatrixImageConverter())
            {
                // The cells hold 0..14 in row order, so the smallest value is at row 0, column 0
                // and the largest at row 2, column 4.
                for (int r = 0; r < 3; r++)
                    for (int c = 0; c < 5; c++) m[r, c] = r * 5 + c;
                using (Bitmap bitmap = converter.CreateBitmap32(m))
                {
                    Assert.Equal(5, bitmap.Width);
                    Assert.Equal(3, bitmap.Height);
                    // GetPixel takes x (column) then y (row); the maximum maps to red 255 and the
                    // minimum to 0, so values are scaled across the full range.
                    Assert.Equal(255, bitmap.GetPixel(4, 2).R);
                    Assert.Equal(0, bitmap.GetPixel(0, 0).R);
                }
                using (Bitmap gray = converter.CreateBitmap8(m))
                {
                    Assert.Equal(5, gray.Width);
                    Assert.Equal(3, gray.Height);
                }
            }
        }

        [Fact]
        public void FrameBecomesABitmapOfItsSizeWithItsBrightestPixelsInTheSaturationColour()
        {
            using (var window = new Window2D(0, 0, 6, 4))
            using (var frames = new FrameBuffer())
            using (var converter = new FrameBufferImageConverter())
            {
                frames.Reallocate(ElementRes.Resolution8, window, FrameAlign.None, 1);
                // Frame 0, row 3, column 5 is the only nonzero pixel and appears in the bitmap at
                // (5, 3).
                frames[0, 3, 5] = 200;
                using (Bitmap bitmap = converter.CreateBitmap8(frames, 0))
                {
                    Assert.Equal(6, bitmap.Width);
                    Assert.Equal(4, bitmap.Height);
                    // With no saturation colour set, the brightest pixel is drawn white.
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 3).ToArgb());
                }
                // Changing SaturationColor affects the next bitmap made, so the same pixel turns
                // red.
                converter.SaturationColor = Color.Red;
                using (Bitmap bitmap = converter.CreateBitmap8(frames, 0))
                    Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(5, 3).ToArgb());
            }
        }
    }
}
