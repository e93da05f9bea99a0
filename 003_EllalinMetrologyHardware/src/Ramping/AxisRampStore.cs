using System;
using System.Collections;
using System.IO;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.Ramping
{
    /// <summary>
    /// Encapsulates the details of persisting, retrieving, and querying ramps
    /// that are used for axis motion on an interferometer.
    /// </summary>
    public class AxisRampStore : IRampStore
    {
        static readonly ILog log = LogManager.GetLogger(typeof(AxisRampStore));
        private string configDirectory;
		private string configFilePath;
		private RampCollection templateRamps;
		private RampInfoCollection ramps;
        
        /// <summary>
        /// Creates a new instance of the AxisRampStore class.
        /// </summary>
		public AxisRampStore()
		{
			this.templateRamps = new RampCollection();
			this.ramps = new RampInfoCollection();
            this.configDirectory = string.Empty;
		}

        /// <summary>
        /// Creates a new instance of the AxisRampStore class, initializing it with the
        /// specified configuration entries.
        /// </summary>
        /// <param name="configDirectory">Directory where ramp files should be loaded.</param>
        /// <param name="configFilePath">Path to the instrument configuation file.</param>
        /// <param name="configSection">Configuration section containing ramp store information.</param>
        /// <param name="rampDeviceConfig">Configuration of the device that plays the ramps.</param>
        public AxisRampStore(
			string configDirectory,
			string configFilePath,
			RampStoreSectionBase configSection,
            RampDeviceConfiguration rampDeviceConfig)
			: this()
		{
			if (configDirectory == null)
			{
				throw new ArgumentNullException(
					"configDirectory", "Configuration directory path is a null reference.");
			}
			if (configSection == null)
			{
				throw new ArgumentNullException(
					"configSection", "Configuration section a null reference.");
			}
			if (rampDeviceConfig == null)
			{
				throw new ArgumentNullException(
					"rampDeviceConfig", "Ramp device configuration is a null reference.");
			}

			AxisRampStoreSection rampStoreSection = configSection as AxisRampStoreSection;
			if (rampStoreSection == null)
			{
				throw new ArgumentException(
					"Invalid ramp store configuration section.");
			}

			this.configDirectory = configDirectory;
			this.configFilePath = configFilePath;
			LoadRamps(rampStoreSection);
		}

        /// <summary>
        /// Accesses the ramps in the file described by the given section.
        /// </summary>
		private void LoadRamps(AxisRampStoreSection configSection)
		{
			if (configSection.RampFiles != null)
			{
				foreach (AxisRampSection axisRampSection in configSection.RampFiles)
				{
					if (!Path.IsPathRooted(axisRampSection.FileName))
					{
						string baseDir = Path.Combine(this.configFilePath, this.configDirectory);
						axisRampSection.FileName = Path.Combine(baseDir, axisRampSection.FileName);
					}
					try
					{
						AxisScanRamp baseRamp = new AxisScanRamp(axisRampSection);
						baseRamp.SetTemplateFlag(true);
						baseRamp.SetScanRate(axisRampSection.Comment.FringesPerFrame);
						templateRamps.Add(baseRamp);
						DeriveRamps(baseRamp, axisRampSection);
					}
					catch (System.IO.FileNotFoundException)
					{
                        if (log.IsDebugEnabled)
                            log.Debug("Ramp file not found loading into TriplePztRampStore, " + axisRampSection.FileName);
					}
					catch (System.Exception)
					{
                        if (log.IsDebugEnabled)
                        {
                            string errorMessage = "Attempt to load invalid ramp into TriplePztRampStore, " + axisRampSection.FileName;
                            log.Debug(errorMessage);
                        }
					}
				}
			}
			if (log.IsDebugEnabled)
			{
				string message = string.Format("AxisRampStore, loaded {0} ramps.", ramps.Count);
				log.Debug(message);
			}
		}

        /// <summary>
        /// Accesses all the derived ramps from the given base ramp and ramp configuration.
        /// </summary>
		private void DeriveRamps(AxisScanRamp baseRamp, AxisRampSection rampSection)
		{
			foreach (AxisRampDescription derivedDescription in rampSection.Derived)
			{
				AxisScanRamp ramp = DeriveRamp(baseRamp, derivedDescription);
				RampInfo info = new RampInfo(ramp, ramp.GetRampSpecification());
				ramps.Add(info);
			}			
		}

        /// <summary>
        /// Accesses the specified derived ramp from a given base ramp.
        /// </summary>
		private static AxisScanRamp DeriveRamp(AxisScanRamp baseRamp,
					AxisRampDescription derivedDescription)
		{
			ScanRampSpecification specification = new ScanRampSpecification();
			specification.CameraRate = derivedDescription.CameraRate;
			specification.RampSlope = derivedDescription.RampSlope;
			specification.ScanLength = derivedDescription.ScanLength;
			specification.ScanRampType = derivedDescription.ScanRampType;
			AxisScanRamp newRamp = baseRamp.DeriveRamp(specification);
			newRamp.SetScanRate(derivedDescription.FringesPerFrame);
			return newRamp;
		}

        /// <summary>
        /// Accesses the ramp stored.
        /// </summary>
        public RampCollection GetRamps()
        {
            RampCollection ramps = new RampCollection();
            this.ramps.CopyTo(ramps, 0);
            return ramps;
        }

        /// <summary>
        /// Accesses the ramp collection.
        /// </summary>
        /// <param name="type">Type of ramps to seek.</param>
        /// <returns>The desired type of ramp.</returns>
		RampCollection IRampStore.GetRamps(RampType type)
		{
			RampCollection rampsOfType = new RampCollection();
			foreach (RampInfo info in ramps)
			{
				if (info.Ramp.RampType == type)
				{
					rampsOfType.Add(info.Ramp);
				}
			}
			return rampsOfType;
			
		}

        /// <summary>
        /// Accesses the ramps collection based on the exact specification.
        /// </summary>
        /// <param name="query">IRampStoreQuery specifying the ramps of interest.</param>
        public RampCollection GetRamps(IRampStoreQuery query)
        {
            RampCollection foundRamps = new RampCollection();
            foreach (RampInfo info in ramps)
            {
                if (query.DoesQueryMatchRamp(info.Ramp))
                {
                    foundRamps.Add(info.Ramp);
                }
            }
            foreach(IRamp ramp in templateRamps)
            {
                if (query.DoesQueryMatchRamp(ramp))
                {
                    foundRamps.Add(ramp);
                }
            }
            return foundRamps;
        }

        /// <summary>
        /// Accesses the ramps collection based on the exact specification.
        /// </summary>
        /// <param name="rampSpecification">The specification describing the desired ramp.</param>
        /// <returns>IRamp or a null reference if no ramp exactly matches the specification.</returns>
		public IRamp GetRamp(IRampSpecification rampSpecification)
		{
			IRamp foundRamp = null;
			RampInfo rampFileInfo = ramps.GetRampInfoBySpecification(rampSpecification);
			if (rampFileInfo != null)
			{
				foundRamp = rampFileInfo.Ramp;
			}
			return foundRamp;
		}

        /// <summary>
        /// Accesses the ramps collection based on the exact specification.
        /// </summary>
        /// <param name="rampId">The id of the desired ramp.</param>
        /// <returns>IRamp or a null reference if no ramp exactly matches the specification.</returns>
        public IRamp GetRamp(Guid rampId)
        {
            RampInfo rampInfo = this.ramps.GetRampInfoById(rampId);
            IRamp ramp = rampInfo != null ? rampInfo.Ramp : null;
            if (ramp == null)
            {
                ramp = this.templateRamps.GetRampById(rampId);
            }
            return ramp;
        }

        /// <summary>
        /// Will always throw an exception.  Axis ramps do not work
        /// with interpolation like the other types of ramps.
        /// </summary>
		public IRamp GenerateRamp(IRampSpecification specification, IRamp template)
		{
			throw new NotSupportedException(
				"Axis ramp store does not support ramp generation.");
		}

        /// <summary>
        /// Generates a ramp for the given scan specification from the matching template ramp.
        /// </summary>
        /// <param name="specification">The specification describing the desired ramp.</param>
        /// <returns>The generated ramp, or a null reference if the specification is not a scan ramp specification.</returns>
		public IRamp GenerateRamp(IRampSpecification specification)
		{
			AxisScanRamp resultRamp = null;
            ScanRampSpecification scanRampSpecification = specification as ScanRampSpecification;

			if (scanRampSpecification != null)
			{
				ScanRampStoreQuery query = new ScanRampStoreQuery();
				query.SetQueryParameters(
					ScanRampStoreQuery.QueryParameters.ScanRampType |
					ScanRampStoreQuery.QueryParameters.TemplateOnly);
                query.ScanRampType = scanRampSpecification.ScanRampType;
                RampCollection derivedRamps = GetRamps(query);
				AxisScanRamp template = null;
				if (derivedRamps.Count > 0)
				{
					template = derivedRamps[0] as AxisScanRamp;
				}
				if (template != null)
				{
					resultRamp = template.DeriveRamp(scanRampSpecification);
					resultRamp.SetScanRate(scanRampSpecification.ScanRate.FringesPerFrame);
				}
			}

			return resultRamp;
		}

        /// <summary>
        /// Adds a ramp to the storage collection.
        /// </summary>
        /// <param name="ramp">Ramp to be added to the database.</param>
		public void Add(IRamp ramp)
		{
		}

        /// <summary>
        /// Removes the specified RampInfo from the storage collection.
        /// </summary>
        /// <param name="ramp">RampInfo removed from the database.</param>
        public void Remove(IRamp ramp)
        {
            ArrayList toRemove = new ArrayList();
            foreach (RampInfo rampInfo in ramps)
            {
                if (rampInfo.RampSpecification == ramp.GetRampSpecification())
                {
                    toRemove.Add(rampInfo);
                }
            }
            foreach (RampInfo rampInfo in toRemove)
            {
                ramps.Remove(rampInfo);
            }
        }

        /// <summary>
        /// Represents the ramp store as a ramp store configuration section, which 
        /// could be parsed by some system.
        /// </summary>
		public RampStoreSectionBase ToRampStoreSection()
		{
			return null;
		}
    }
}
