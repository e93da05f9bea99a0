using System;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Hardware.LightSource
{
	/// <summary>
	/// A description of the light source that is used with a particular device.
	/// This helps the migration path to multiple wavelength light sources.
	/// </summary>
	public class LightSourceInfo
	{
		private string name;
		private double wavelength;
		private double bandwidth;
		private bool isTunable;
		private LightSourceType lightSourceType;
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public LightSourceInfo()
		{
			wavelength = 632.8e-9;
			lightSourceType = LightSourceType.Laser;
		}

		/// <summary>
		/// Constructor which fills data from the configuration section.
		/// This is generally used when you have multiple laser sources.
		/// </summary>
		/// <param name="info">light source defintion</param>
		public LightSourceInfo(ConfigurationSection info)
		{
			name = info.GetValue("Name", "Light Source");
			wavelength = info.GetValue("Wavelength", 632.8) * 1e-9;
			bandwidth = info.GetValue("Bandwidth", 0) * 1e-9;
			isTunable = bool.Parse(info.GetValue("IsTunable", "false"));
			lightSourceType = (LightSourceType)Enum.Parse(typeof(LightSourceType), info.GetValue("LightSourceType", "Laser"), true);
		}

		/// <summary>
		/// The name of the light source as displayed to the user in the config page ("Interferometer Wavelength").
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The nominal center wavelength of the light source
		/// </summary>
		public double Wavelength
		{
			get { return wavelength; }
		}

		/// <summary>
		/// The bandwidth in nm (FWHM,  for example Wavelength = 532e-9, Bandwidth = 2e-9 means 532 +/- 1).
		/// </summary>
		public double Bandwidth
		{
			get { return bandwidth; }
		}

		/// <summary>
		/// Whether or not the center wavelength can be tuned. In this case the <see cref="Wavelength"/> is the minimum,
		/// and the bandwidth would be the range of wavelengths.
		/// </summary>
		public bool IsTunable
		{
			get { return isTunable; }
		}

		/// <summary>
		/// The category of the light source (laser, LED, incoherent, etc).
		/// </summary>
		public LightSourceType SourceType
		{
			get { return lightSourceType; }
		}
	}

}
