/*
 * Holds two data name strings behind static read-only properties, following the same
 * non-instantiable pattern as Attr.
 */
namespace Ellalin.Metrology.Analysis.Interop.Storage.CommonNames
{
	public sealed class DataNames
	{
		private static readonly string measurement1;
		private static readonly string measurement2;

		private DataNames()
		{
		}

		public static string Measurement1
		{
			get
			{
				return measurement1;
			}
		}
		public static string Measurement2
		{
			get
			{
				return measurement2;
			}
		}
	}
}
