/*
 * Publishes attribute name strings as read-only static properties, each returning its own private
 * field; the class is sealed and has a private constructor, so it is never instantiated and the
 * names are reached only through the type.
 */
namespace Ellalin.Metrology.Analysis.Interop.Storage.CommonNames
{
	public sealed class Attr
	{
		/// <summary>
		/// These fields are static readonly, so they can be set only during type initialization and
		/// stay fixed for the lifetime of the process.
		/// </summary>
		private static readonly string dataContextDataAttributes;
		private static readonly string dataContextLateralResolution;
		private static readonly string dataContextWindow;
		private static readonly string dynaPhase;
		private static readonly string measurement1;
		private static readonly string measurement2;
		private static readonly string system;

		private Attr()
		{
		}

		public static string DataContextDataAttributes
		{
			get { return dataContextDataAttributes; }
		}

		public static string DataContextLateralResolution
		{
			get { return dataContextLateralResolution; }
		}

		public static string DataContextWindow
		{
			get { return dataContextWindow; }
		}

		public static string DynaPhase
		{
			get { return dynaPhase; }
		}

		public static string Measurement1
		{
			get { return measurement1; }
		}

		public static string Measurement2
		{
			get { return measurement2; }
		}

		public static string System
		{
			get { return system; }
		}
	}
}
