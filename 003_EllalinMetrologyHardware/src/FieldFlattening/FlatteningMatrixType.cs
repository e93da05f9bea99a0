namespace Ellalin.Metrology.Hardware.FieldFlattening
{
	/// <summary>
	/// Set of possible Tags (types) for flattening matrices.
	/// </summary>
	public enum FlatteningMatrixType : int
	{
		/// <summary>
		/// Dark reference flattening matrix
		/// </summary>
		DarkReference = 0,

		/// <summary>
		/// System error flattening matrix
		/// </summary>
		SystemError = 1,

		/// <summary>
		/// Scalar flattening matrix
		/// </summary>
		Scalar = 2
	}
}
