/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
	public class DiffractionAnalysis
	{
		public DiffractionAnalysis()
		{
		}
	}
}
