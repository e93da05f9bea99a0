namespace Ellalin.Metrology.Hardware.Automation
{
	/// <summary>
	/// Summary description for FilterInfo.
	/// </summary>
	public class FilterInfo
	{
		private double nominalWavelength;
		private double actualWavelength;
		private double bandwidth;
		private string displayName = "Filter";

		public FilterInfo()
		{
		}

		public FilterInfo(double nominalWavelength, double actualWavelength, double bandwidth)
			: this()
		{
			this.nominalWavelength = nominalWavelength;
			this.actualWavelength = actualWavelength;
			this.bandwidth = bandwidth;
		}

		/// <summary>
		/// The nominal center wavelength of the filter.
		/// </summary>
		public double NominalWavelength
		{
			get { return nominalWavelength; }
			set { nominalWavelength = value; }
		}

		/// <summary>
		/// The actual center wavelength of the filter.
		/// </summary>
		public double ActualWavelength
		{
			get { return actualWavelength; }
			set { actualWavelength = value; }
		}

		/// <summary>
		/// The FWHM or any other bandwidth indicator of the filter.
		/// </summary>
		public double Bandwidth
		{
			get { return bandwidth; }
			set { bandwidth = value; }
		}

		/// <summary>
		/// The actual display name of the filter.
		/// </summary>
		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value; }
		}
	}
}
