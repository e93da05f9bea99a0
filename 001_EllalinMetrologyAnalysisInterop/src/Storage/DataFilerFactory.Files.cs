/*
 * The file half of DataFilerFactory: opening data files and reading and saving measurements
 * (surface, intensity and data attributes) in the plain measurement file of the storage core.
 * Acquisition files belong to the native storage core, which is not present.
 */
using System;
using System.IO;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public sealed unsafe partial class DataFilerFactory
    {
        /// <summary>Opens fileName; key selects nothing in plain measurement files. With throwOnError false a failure returns null.</summary>
        public static DataFiler Open(string key, string fileName, DataFilerAccess access, bool throwOnError)
        {
            // The null check is outside the try, and the catch filter lets ArgumentNullException
            // through, so a null fileName throws even when throwOnError is false.
            if (fileName == null) throw new ArgumentNullException("fileName");
            try
            {
                // DataFiler.Create turns a null pointer from StorageCore.Open into a null result,
                // so Open can return null without any exception even when throwOnError is true.
                return DataFiler.Create(StorageCore.Open(fileName, (int)access));
            }
            catch (Exception e) when (!(e is ArgumentNullException))
            {
                // Any other failure gives null when throwOnError is false; otherwise it is wrapped
                // in a StorageException with the file name, the inner message and
                // StorageCore.FileError.
                if (!throwOnError) return null;
                throw new StorageException("Cannot open " + fileName + ": " + e.Message, e, StorageCore.FileError);
            }
        }

        public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, FrameBuffer frameBuffer, DataContext dataContext, Window2D window)
        {
            // key is passed through, but Open does not use it.
            using (DataFiler filer = Open(key, fileName, DataFilerAccess.Read, true))
            {
                // A null element means either that the file holds no measurement or that the
                // element is of another type; both cases throw here before anything is read.
                var element = filer.GetDataElement(DataElementCategory.Measurement) as MeasurementElement;
                if (element == null) throw new StorageException(fileName + " holds no measurement.", null, StorageCore.FileError);
                using (element)
                {
                    // Only non-null targets are filled, and each one uses the same window. The
                    // frame buffer is read from the intensity grid. Attributes are merged into
                    // dataContext, with any value of the same name replaced.
                    if (surface != null) element.ReadSurface(surface, window);
                    if (intensity != null) element.ReadIntensity(intensity, window);
                    if (frameBuffer != null) element.ReadFrameBuffer(frameBuffer, window);
                    if (dataContext != null) element.GetDataContext(dataContext);
                }
            }
        }

        public static void SaveMeas(string key, string fileName, DoubleWindow2D surface, IntWindow2D intensity, DataContext dataContext)
        {
            // The element is stored and disposed first, and then Close writes the file and frees
            // the filer. The outer using then finds the pointer already cleared and does nothing.
            // If Store throws, Close is skipped, so the filer is freed without writing the file.
            using (DataFiler filer = Open(key, fileName, DataFilerAccess.Write, true))
            {
                using (MeasurementElement element = filer.CreateMeasurementElement())
                {
                    element.Store(surface, intensity, dataContext);
                }
                filer.Close();
            }
        }

        /// <summary>
        /// The keyless overloads pass null as key, which Open ignores.
        /// </summary>
        public static void SaveMeas(string fileName, DoubleWindow2D surface, IntWindow2D intensity, DataContext dataContext)
        {
            SaveMeas(null, fileName, surface, intensity, dataContext);
        }

        public static void SaveMeas(string key, string fileName, DoubleWindow2D surface, FrameBuffer frameBuffer, DataContext dataContext)
        {
            // This works like the IntWindow2D overload, except that the frame buffer is stored in
            // the measurement's intensity slot.
            using (DataFiler filer = Open(key, fileName, DataFilerAccess.Write, true))
            {
                using (MeasurementElement element = filer.CreateMeasurementElement())
                {
                    element.Store(surface, frameBuffer, dataContext);
                }
                filer.Close();
            }
        }

        public static void SaveMeas(string fileName, DoubleWindow2D surface, FrameBuffer frameBuffer, DataContext dataContext)
        {
            SaveMeas(null, fileName, surface, frameBuffer, dataContext);
        }

        /// <summary>
        /// The cast selects the IntWindow2D overload, because a bare null would match both SaveMeas
        /// overloads. The result is a measurement saved with no intensity.
        /// </summary>
        public static void SaveMeas(string key, string fileName, DoubleWindow2D surface, DataContext dataContext)
        {
            SaveMeas(key, fileName, surface, (IntWindow2D)null, dataContext);
        }

        /// <summary>
        /// This method and the three below always throw StorageException through NotPresent, so
        /// their parameter objects are never changed.
        /// </summary>
        public static void GetMeasConverters(string key, string fileName, UnitConverterSet surface, UnitConverterSet intensity)
        {
            NotPresent("measurement unit converters");
        }

        public static void ReadAcq(string key, string fileName, AcquisitionReadParameters args)
        {
            NotPresent("acquisition files");
        }

        public static void GetAcqConverters(string key, string fileName, AcquisitionUnitConverters args)
        {
            NotPresent("acquisition unit converters");
        }

        public static void SaveAcq(string key, string fileName, AcquisitionSaveParameters args)
        {
            NotPresent("acquisition files");
        }

        /// <summary>
        /// The code is Native.NotPresentCode, unlike the StorageCore.FileError used for file
        /// failures, so callers can tell the two cases apart.
        /// </summary>
        private static void NotPresent(string what)
        {
            throw new StorageException(Native.NotPresentMessage + " (" + what + ")", null, Native.NotPresentCode);
        }
    }
}
