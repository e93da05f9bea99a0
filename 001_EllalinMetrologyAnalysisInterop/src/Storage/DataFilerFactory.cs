/*
 * Static entry point for opening data filers and for reading and saving acquisition and
 * measurement files. Most members are thin overloads that fill in defaults and forward to a fuller
 * form: a missing key becomes null, a missing throwOnError becomes true, and any surface,
 * intensity or frame buffer output, data context or window the caller leaves out becomes null.
 * DefaultWavelength and GetFiler pass straight through to NativeMethods, and the pointer GetFiler
 * receives is wrapped by DataFiler.Create.
 */
using Ellalin.Metrology.Analysis.Core.Storage;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public sealed partial class DataFilerFactory
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated, so it is used only
        /// through its static members.
        /// </summary>
        private DataFilerFactory() { }

        /// <summary>
        /// Turns a core DataFiler pointer into its managed wrapper; GetFiler below does the same
        /// inline.
        /// </summary>
        private unsafe static DataFiler CreateFiler(Ellalin.Metrology.Analysis.Core.Storage.DataFiler* coreObject) => DataFiler.Create(coreObject);

		/// <summary>
		/// No managed copy is kept: each get and set calls into NativeMethods.
		/// </summary>
		public static double DefaultWavelength
		{
			get { return NativeMethods.GetDefaultWavelength(); }
			// The value is passed on as given, with no range check on the managed side.
			set { NativeMethods.SetDefaultWavelength(value); }
		}

		/// <summary>
		/// Wraps the pointer from NativeMethods.GetFiler in a managed DataFiler through
		/// DataFiler.Create.
		/// </summary>
		public unsafe static DataFiler GetFiler() => DataFiler.Create(NativeMethods.GetFiler());

		/// <summary>
		/// Forms without a throwOnError argument default to throwing on failure; only the forms
		/// that take the flag let a caller turn that off.
		/// </summary>
		public static DataFiler Open(string key, string fileName, DataFilerAccess access) => Open(key, fileName, access, throwOnError: true);
		/// <summary>
		/// Leaving the key out passes null for it.
		/// </summary>
		public static DataFiler Open(string fileName, DataFilerAccess access, bool throwOnError) => Open(null, fileName, access, throwOnError: throwOnError);
		public static DataFiler Open(string fileName, DataFilerAccess access) => Open(null, fileName, access, throwOnError: true);
		/// <summary>
		/// ReadAcq, GetAcqConverters and SaveAcq each have a keyless form that passes a null key
		/// and forwards the rest unchanged.
		/// </summary>
		public static void ReadAcq(string fileName, AcquisitionReadParameters args) => ReadAcq(null, fileName, args);
		public static void GetAcqConverters(string fileName, AcquisitionUnitConverters args) => GetAcqConverters(null, fileName, args);
		/// <summary>
		/// Every ReadMeas overload ends at one call taking key, file name, surface, intensity,
		/// frame buffer, data context and window, in that order, and each form supplies null for
		/// whatever it leaves out. For example, ReadMeas("a", "f", surface, ctx) becomes
		/// ReadMeas("a", "f", surface, null, null, ctx, null).
		/// </summary>
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, FrameBuffer frameBuffer, DataContext dataContext) => ReadMeas(key, fileName, surface, intensity, frameBuffer, dataContext, null);
		/// <summary>
		/// Keyed and keyless forms are told apart by the second argument. A string there means key
		/// plus file name; a matrix or buffer there means the first string is the file name.
		/// </summary>
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, FrameBuffer frameBuffer, DataContext dataContext, Window2D window) => ReadMeas(key, fileName, surface, null, frameBuffer, dataContext, window: window);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, FrameBuffer frameBuffer, DataContext dataContext) => ReadMeas(key, fileName, surface, null, frameBuffer, dataContext, window: null);
		/// <summary>
		/// Intensity-only combinations pass null in the frame buffer slot instead.
		/// </summary>
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, DataContext dataContext, Window2D window) => ReadMeas(key, fileName, surface, intensity, null, dataContext, window: window);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, DataContext dataContext) => ReadMeas(key, fileName, surface, intensity, null, dataContext, window: null);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, DataContext dataContext, Window2D window) => ReadMeas(key, fileName, surface, null, null, dataContext, window: window);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, DataContext dataContext) => ReadMeas(key, fileName, surface, null, null, dataContext, window: null);
		public static void ReadMeas(string key, string fileName, FrameBuffer frameBuffer, DataContext dataContext, Window2D window) => ReadMeas(key, fileName, null, null, frameBuffer, dataContext, window: window);
		public static void ReadMeas(string key, string fileName, FrameBuffer frameBuffer, DataContext dataContext) => ReadMeas(key, fileName, null, null, frameBuffer, dataContext, window: null);
		public static void ReadMeas(string key, string fileName, IntMatrix2D intensity, DataContext dataContext, Window2D window) => ReadMeas(key, fileName, null, intensity, null, dataContext, window: window);
		public static void ReadMeas(string key, string fileName, IntMatrix2D intensity, DataContext dataContext) => ReadMeas(key, fileName, null, intensity, null, dataContext, window: null);
		/// <summary>
		/// From here the same combinations repeat without a key, which forwards as null.
		/// </summary>
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, FrameBuffer frameBuffer, DataContext dataContext, Window2D window) => ReadMeas(null, fileName, surface, intensity, frameBuffer, dataContext, window);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, FrameBuffer frameBuffer, DataContext dataContext) => ReadMeas(null, fileName, surface, intensity, frameBuffer, dataContext, window: null);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, FrameBuffer frameBuffer, DataContext dataContext, Window2D window) => ReadMeas(null, fileName, surface, null, frameBuffer, dataContext, window);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, FrameBuffer frameBuffer, DataContext dataContext) => ReadMeas(null, fileName, surface, null, frameBuffer, dataContext, window: null);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, DataContext dataContext, Window2D window) => ReadMeas(null, fileName, surface, intensity, null, dataContext, window: window);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, DataContext dataContext) => ReadMeas(null, fileName, surface, intensity, null, dataContext, window: null);
		public static void ReadMeas(string fileName, FrameBuffer frameBuffer, DataContext dataContext, Window2D window) => ReadMeas(null, fileName, null, null, frameBuffer, dataContext, window: window);
		/// <summary>
		/// For example, ReadMeas("f", fb, ctx) becomes ReadMeas(null, "f", null, null, fb, ctx,
		/// null).
		/// </summary>
		public static void ReadMeas(string fileName, FrameBuffer frameBuffer, DataContext dataContext) => ReadMeas(null, fileName, null, null, frameBuffer, dataContext, window: null);
		public static void ReadMeas(string fileName, IntMatrix2D intensity, DataContext dataContext, Window2D window) => ReadMeas(null, fileName, null, intensity, null, dataContext, window: window);
		public static void ReadMeas(string fileName, IntMatrix2D intensity, DataContext dataContext) => ReadMeas(null, fileName, null, intensity, null, dataContext, window: null);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, DataContext dataContext, Window2D window) => ReadMeas(null, fileName, surface, null, null, dataContext, window: window);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, DataContext dataContext) => ReadMeas(null, fileName, surface, null, null, dataContext, window: null);
		/// <summary>
		/// From here the forms take no DataContext; each passes dataContext: null by name while
		/// keeping the same slot order.
		/// </summary>
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, FrameBuffer frameBuffer, Window2D window) => ReadMeas(key, fileName, surface, intensity, frameBuffer, dataContext: null, window: window);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, FrameBuffer frameBuffer) => ReadMeas(key, fileName, surface, intensity, frameBuffer, dataContext: null, window: null);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, FrameBuffer frameBuffer, Window2D window) => ReadMeas(key, fileName, surface, null, frameBuffer, dataContext: null, window: window);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, FrameBuffer frameBuffer) => ReadMeas(key, fileName, surface, null, frameBuffer, dataContext: null, window: null);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, Window2D window) => ReadMeas(key, fileName, surface, intensity, null, dataContext: null, window: window);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, IntMatrix2D intensity) => ReadMeas(key, fileName, surface, intensity, null, dataContext: null, window: null);
		public static void ReadMeas(string key, string fileName, FrameBuffer frameBuffer, Window2D window) => ReadMeas(key, fileName, null, null, frameBuffer, dataContext: null, window: window);
		public static void ReadMeas(string key, string fileName, FrameBuffer frameBuffer) => ReadMeas(key, fileName, null, null, frameBuffer, dataContext: null, window: null);
		public static void ReadMeas(string key, string fileName, IntMatrix2D intensity, Window2D window) => ReadMeas(key, fileName, null, intensity, null, dataContext: null, window: window);
		/// <summary>
		/// With a key and only an intensity matrix, ReadMeas("k", "f", m) becomes ReadMeas("k",
		/// "f", null, m, null, null, null).
		/// </summary>
		public static void ReadMeas(string key, string fileName, IntMatrix2D intensity) => ReadMeas(key, fileName, null, intensity, null, dataContext: null, window: null);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface, Window2D window) => ReadMeas(key, fileName, surface, null, null, dataContext: null, window: window);
		public static void ReadMeas(string key, string fileName, DoubleMatrix2D surface) => ReadMeas(key, fileName, surface, null, null, dataContext: null, window: null);
		/// <summary>
		/// The remaining ReadMeas forms drop both the key and the DataContext, so both go through
		/// as null along with any omitted outputs.
		/// </summary>
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, FrameBuffer frameBuffer, Window2D window) => ReadMeas(null, fileName, surface, intensity, frameBuffer, dataContext: null, window: window);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, FrameBuffer frameBuffer) => ReadMeas(null, fileName, surface, intensity, frameBuffer, dataContext: null, window: null);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, FrameBuffer frameBuffer, Window2D window) => ReadMeas(null, fileName, surface, null, frameBuffer, dataContext: null, window: window);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, FrameBuffer frameBuffer) => ReadMeas(null, fileName, surface, null, frameBuffer, dataContext: null, window: null);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, IntMatrix2D intensity, Window2D window) => ReadMeas(null, fileName, surface, intensity, null, dataContext: null, window: window);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, IntMatrix2D intensity) => ReadMeas(null, fileName, surface, intensity, null, dataContext: null, window: null);
		public static void ReadMeas(string fileName, FrameBuffer frameBuffer, Window2D window) => ReadMeas(null, fileName, null, null, frameBuffer, dataContext: null, window: window);
		public static void ReadMeas(string fileName, FrameBuffer frameBuffer) => ReadMeas(null, fileName, null, null, frameBuffer, dataContext: null, window: null);
		public static void ReadMeas(string fileName, IntMatrix2D intensity, Window2D window) => ReadMeas(null, fileName, null, intensity, null, dataContext: null, window: window);
		public static void ReadMeas(string fileName, IntMatrix2D intensity) => ReadMeas(null, fileName, null, intensity, null, dataContext: null, window: null);
		public static void ReadMeas(string fileName, DoubleMatrix2D surface, Window2D window) => ReadMeas(null, fileName, surface, null, null, dataContext: null, window: window);
		/// <summary>
		/// The shortest form reads just the surface, and every other slot, key included, is null.
		/// </summary>
		public static void ReadMeas(string fileName, DoubleMatrix2D surface) => ReadMeas(null, fileName, surface, null, null, dataContext: null, window: null);
		/// <summary>
		/// The keyless form passes a null key and hands both converter sets through unchanged.
		/// </summary>
		public static void GetMeasConverters(string fileName, UnitConverterSet surface, UnitConverterSet intensity) => GetMeasConverters(null, fileName, surface, intensity);
		/// <summary>
		/// Passes a null key, and the parameters object goes through unchanged.
		/// </summary>
		public static void SaveAcq(string fileName, AcquisitionSaveParameters args) => SaveAcq(null, fileName, args);
		/// <summary>
		/// SaveMeas forms without a DataContext forward with dataContext: null. The keyless forms
		/// here go to keyless four-argument overloads rather than filling in a null key.
		/// </summary>
		public static void SaveMeas(string key, string fileName, DoubleWindow2D surface, IntWindow2D intensity) => SaveMeas(key, fileName, surface, intensity, dataContext: null);
		public static void SaveMeas(string fileName, DoubleWindow2D surface, IntWindow2D intensity) => SaveMeas(fileName, surface, intensity, dataContext: null);
		/// <summary>
		/// A frame buffer takes the place of the intensity window in these two forms.
		/// </summary>
		public static void SaveMeas(string key, string fileName, DoubleWindow2D surface, FrameBuffer frameBuffer) => SaveMeas(key, fileName, surface, frameBuffer, dataContext: null);
		public static void SaveMeas(string fileName, DoubleWindow2D surface, FrameBuffer frameBuffer) => SaveMeas(fileName, surface, frameBuffer, dataContext: null);
		/// <summary>
		/// Only the surface is saved under the key; no intensity or frame buffer is passed.
		/// </summary>
		public static void SaveMeas(string key, string fileName, DoubleWindow2D surface) => SaveMeas(key, fileName, surface, dataContext: null);
		/// <summary>
		/// The cast pins the null to the IntWindow2D overload rather than the FrameBuffer one,
		/// which could also take a null there.
		/// </summary>
		public static void SaveMeas(string fileName, DoubleWindow2D surface, DataContext dataContext) => SaveMeas(fileName, surface, (IntWindow2D)null, dataContext);
		/// <summary>
		/// Same as above with no DataContext, so only the surface is saved.
		/// </summary>
		public static void SaveMeas(string fileName, DoubleWindow2D surface) => SaveMeas(fileName, surface, (IntWindow2D)null, dataContext: null);
	}
}
