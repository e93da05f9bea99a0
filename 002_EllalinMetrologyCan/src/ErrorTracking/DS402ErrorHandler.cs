namespace Ellalin.Metrology.Can.ErrorTracking
{
	using System.Collections.ObjectModel;
	using Ellalin.Metrology.Can.DS301;
	using Ellalin.Metrology.ErrorHandling;

	/// <summary>
	///   Tracks errors of a DS402 device and exposes methods and properties that
	///   describe the states of the criticial errors.
	/// </summary>
	public class DS402ErrorHandler : CanErrorHandler, IDS402ErrorHandler
	{
		private bool homeSearchActive;
		private bool inferEStop;

		/// <summary>
		///   Initializes a new instance of the <see cref="DS402ErrorHandler"/> class.
		/// </summary>
		/// <param name="node">The node associated with the current error handler.</param>
		public DS402ErrorHandler(CanNode node)
			: base(node)
		{
		}

		#region IDS402ErrorHandler Members

		/// <summary>
		///   Gets a value indicating whether a homing sequence is commencing or in-progress.
		/// </summary>
		/// <value><c>True</c> if [home search active]; otherwise, <c>false</c> .</value>
		public bool HomeSearchActive
		{
			get { return homeSearchActive; }
			set { homeSearchActive = value; }
		}

		public bool InferEStop
		{
			get { return inferEStop; }
			set { inferEStop = value; }
		}

		public bool HasSynchronousErrors
		{
			get { return false; }
		}

		public DS402ResetHandler ResetHandler
		{
			get { return null; }
			set { }
		}

		public Collection<Error> ActiveCriticalErrors
		{
			get { return new Collection<Error>(); }
		}
		#endregion

		#region ICanErrorHandler Members

		public void AddDriveDisabledError()
		{
		}

		public void RemoveDriveDisabledError(RecoveryOption recoveryOption)
		{
		}
		#endregion
	}
}
