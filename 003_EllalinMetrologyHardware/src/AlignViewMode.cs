namespace Ellalin.Metrology.Hardware
{
	/// <summary>
	/// This is a simple enumeration used by the IAlignView interface.
	/// </summary>
	public enum AlignViewMode
	{
		/// <summary>The hardware is not setup with a way to determine the
		/// angular mode of the optics.</summary>
		None,
		/// <summary>The optics are in alignment mode.</summary>
		Align,
		/// <summary>The optics are in view mode.</summary>
		View
	}
}
