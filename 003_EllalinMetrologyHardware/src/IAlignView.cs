namespace Ellalin.Metrology.Hardware
{
	/// <summary>
	/// This interface provides a standard way to switch the integration system from
	/// an align to a view configuration and back again.
	/// </summary>
	public interface IAlignView
	{
		/// <summary>
		/// Use this method to change the optical configuration of the hardware.
		/// </summary>
		/// <param name="mode">Specify whether to put the scope in aligment or view mode.</param>
		/// <exception cref="Ellalin.Metrology.Instrument.Interfaces.Exceptions.OperationFailedException">
		/// Thrown if the operation on the hardware fails in some known way.
		/// </exception>
		void SetAlignmentMode(AlignViewMode mode);

		/// <summary>
		/// Use this method to retrieve the current alignment mode.
		/// </summary>
		/// <returns>The current alignment mode.</returns>
		/// <exception cref="Ellalin.Metrology.Instrument.Interfaces.Exceptions.OperationFailedException">
		/// Thrown if the operationo the hardware fails in some known way.
		/// </exception>
		AlignViewMode GetAlignmentMode();

		/// <summary>
		/// runs the alignment mode controller in the locked state. When this
		/// value is true, the SetAlignmentMode method locks the mode so that
		/// the mode will not be changed by simply changing the optics during
		/// measurements.
		/// </summary>
		bool Locked{get; set;}

	}
}
