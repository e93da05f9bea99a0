/*
 * Declares an empty class in the interpolation namespace, with no members.
 */
namespace Ellalin.Metrology.Analysis.Interop.Interpolation
{
	public class MatrixTranslater
	{
	}
}
