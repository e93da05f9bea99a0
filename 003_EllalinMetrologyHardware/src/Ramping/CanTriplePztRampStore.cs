using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using Ellalin.Metrology.Common;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Settings;

namespace Ellalin.Metrology.Hardware.Ramping
{
    /// <summary>
    /// Ramp database that stores ramp information retrieved from a CAN bridge device.
    /// </summary>
    public class CanTriplePztRampStore : IRampStore
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CanTriplePztRampStore));

        /// <summary>
        /// Path of the configuration directory.
        /// </summary>
        private string configDirectory;
        private string configFilePath;
        
        /// <summary>
        /// Ramp collection.
        /// </summary>
        private RampInfoCollection ramps;

        /// <summary>
        /// Ramp device configuration.
        /// </summary>
        private RampDeviceConfiguration rampDeviceConfig;

        /// <summary>
        /// Initializes a new instance of the <see cref="CanTriplePztRampStore"/> class.
        /// </summary>
        public CanTriplePztRampStore()
        {
            this.ramps = new RampInfoCollection();
            this.rampDeviceConfig = new RampDeviceConfiguration();
            this.configDirectory = String.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanTriplePztRampStore"/> class.
        /// </summary>
        /// <param name="configDirectory">Device configuration directory.</param>
        /// <param name="configFilePath">Directory of device configuration file.</param>
        /// <param name="configSection">Ramp store configuration.</param>
        /// <param name="rampDeviceConfig">Ramp device configuration.</param>
        public CanTriplePztRampStore(string configDirectory, string configFilePath, RampStoreSectionBase configSection, RampDeviceConfiguration rampDeviceConfig)
            : this()
        {
            if (configDirectory == null)
                throw new ArgumentNullException("configDirectory", "Configuration directory path is a null reference.");
            
            if (configSection == null)
                throw new ArgumentNullException("configSection", "Configuration section a null reference.");
            
            if (rampDeviceConfig == null)
                throw new ArgumentNullException("rampDeviceConfig", "Ramp device configuration is a null reference.");

            CanTriplePztRampStoreSection rampStoreSection = configSection as CanTriplePztRampStoreSection;
            
            if (rampStoreSection == null)
                throw new ArgumentException("Invalid ramp store configuration section.");

            this.configDirectory = configDirectory;
            this.configFilePath = configFilePath;
            this.rampDeviceConfig = rampDeviceConfig;

            this.LoadRamps(rampStoreSection);
        }

		/// <summary>
		/// Loads ramps described by a configuration section.
		/// </summary>
		/// <param name="configSection">Ramp store configuration section.</param>
        private void LoadRamps(CanTriplePztRampStoreSection configSection)
        {
            // load ramps from files
            if (configSection.RampFiles != null)
            {
                foreach (CanTriplePztRampSection rampSection in configSection.RampFiles)
                {
                    // If the path is not rooted combine it with the path of the current configuration file.
                    if (!(Path.IsPathRooted(rampSection.FileName)))
                    {
                        string rampFilePath = Path.Combine(this.configFilePath, this.configDirectory);
                        rampSection.FileName = Path.Combine(rampFilePath, rampSection.FileName);
                    }
                    
                    // Check for wildcard in filename to get file path.
                    if (rampSection.FileName.EndsWith("*"))
                    {
                        FileInfo[] rampFiles = WildcardDirectoryInfo.GetFiles(rampSection.FileName);

						// There should only be one ramp file per ramp section.
						if (rampFiles.Length == 1)
							rampSection.FileName = rampFiles[0].FullName;
                    }

                    try
                    {
                        IRamp ramp = null;
						if (rampSection.RampType == RampType.Pmi)
						{
							ramp = new CanTriplePztPmiRamp(rampSection);
							this.SetRampDirection(ramp);
						}
						else if (rampSection.RampType == RampType.SinPsi)
						{
							ramp = new CanTriplePztSinPsiRamp(rampSection);
						}
						
                        if (ramp != null)
                        {
                            RampInfo rampInfo = new RampInfo(ramp, ramp.GetRampSpecification());
                            this.ramps.Add(rampInfo);
                        }

						if (log.IsInfoEnabled)
							log.InfoFormat("Loaded ramp {0}.", rampSection.FileName);
                    }
					catch (FileNotFoundException)
					{
						if (log.IsDebugEnabled)
							log.Debug("Ramp file not found loading into TriplePztRampStore, " + rampSection.FileName);
					}
                    catch (Exception)
                    {
                        if (log.IsDebugEnabled)
							log.Debug("Attempt to load invalid ramp into TriplePztRampStore, " + rampSection.FileName);
                    }
                }
            }

			if (log.IsInfoEnabled)
			{
				string message = String.Format("TriplePztRampStore loaded {0} ramps.", ramps.Count);
                log.Info(message);
			}
		}

		/// <summary>
		/// Sets the ramp direction of a ramp.
		/// </summary>
		/// <param name="ramp">Ramp object.</param>
		private void SetRampDirection(IRamp ramp)
		{
			CanTriplePztPmiRamp pmiRamp = ramp as CanTriplePztPmiRamp;
			
			if (pmiRamp != null)
			{
				RampDirection rampDirection = RampDirection.Upward;

				// Determine the ramp direction based on the configured direction and the actual slop of the ramp
				if (rampDeviceConfig.PmiConfiguration != null)
				{
					if ((pmiRamp.SlopePolarity == RampSlopePolarity.Positive && this.rampDeviceConfig.PmiConfiguration.PositiveSlopeRampDirection == RampDirection.Downward) ||
						(pmiRamp.SlopePolarity == RampSlopePolarity.Negative && this.rampDeviceConfig.PmiConfiguration.PositiveSlopeRampDirection == RampDirection.Upward))
					{
						rampDirection = RampDirection.Downward;
					}
				}

				pmiRamp.RampDirection = rampDirection;
			}
		}

		#region IRampStore Members and Related

		/// <summary>
		/// Gets all the ramps in the store.
		/// </summary>
		/// <returns>Ramps in the store.</returns>
		public RampCollection GetRamps()
		{
			RampCollection retval = new RampCollection();

			this.ramps.CopyTo(retval, 0);

			return retval;
		}

		RampCollection IRampStore.GetRamps(RampType type)
		{
			RampCollection retval = new RampCollection();

			foreach (RampInfo rampInfo in ramps)
			{
				if (rampInfo.Ramp.RampType == type)
				{
					retval.Add(rampInfo.Ramp);
				}
			}
			
			return retval;
		}

		public RampCollection GetRamps(IRampStoreQuery query)
		{
			RampCollection retval = new RampCollection();

			foreach (RampInfo rampInfo in ramps)
			{
				if (query.DoesQueryMatchRamp(rampInfo.Ramp) == true)
				{
					retval.Add(rampInfo.Ramp);
				}
			}
			
			return retval;
		}

		public IRamp GetRamp(IRampSpecification rampSpecification)
		{
			return this.ramps.GetRampInfoBySpecification(rampSpecification).Ramp;
		}

        public IRamp GetRamp(Guid rampId)
		{
            return this.ramps.GetRampInfoById(rampId).Ramp;
		}

		/// <summary>
		/// Generates a new ramp
		/// </summary>
		/// <param name="specification">Ramp specification.</param>
		/// <param name="template">Ramp template.</param>
		/// <returns>New ramp object.</returns>
		/// <exception cref="NotSupportedException">Ramp generation is not supported by the ramp store.</exception>
		public IRamp GenerateRamp(IRampSpecification specification, IRamp template)
		{
			throw new NotSupportedException("Triple pzt ramp store does not support ramp generation.");
		}

		/// <summary>
		/// Generates a new ramp based on the loaded ramps.
		/// </summary>
		/// <param name="specification">Ramp specification.</param>
		/// <returns>New ramp object.</returns>
		/// <exception cref="NotSupportedException">Ramp generation is not supported by the ramp store.</exception>
		public IRamp GenerateRamp(IRampSpecification specification)
		{
			throw new NotSupportedException("Triple pzt ramp store does not support ramp generation.");
		}

		/// <summary>
		/// Adds a ramp.
		/// </summary>
		/// <param name="ramp">Ramp to add.</param>
		public void  Add(IRamp ramp)
		{
			this.ramps.Add(new RampInfo(ramp, ramp.GetRampSpecification()));
		}

		/// <summary>
		/// Removes a ramp.
		/// </summary>
		/// <param name="ramp">Ramp to remove.</param>
		public void Remove(IRamp ramp)
		{
			if (ramp == null)
				return;

			IRampSpecification rampSpec = ramp.GetRampSpecification();
			RampInfoCollection removeRampInfoList = new RampInfoCollection();

			foreach (RampInfo rampInfo in this.ramps)
			{
				IRampSpecification rampInfoSpec = rampInfo.RampSpecification;

				if (rampSpec.Equals(rampInfoSpec))
				{
					removeRampInfoList.Add(rampInfo);
				}
			}

            foreach (RampInfo rampInfo in removeRampInfoList)
			{
                this.ramps.Remove(rampInfo);
			}
		}

		/// <summary>
		/// Converts this instance to a ramp store configuration object.
		/// </summary>
		/// <returns>Ramp store configuration section.</returns>
		public RampStoreSectionBase ToRampStoreSection()
		{
			return null;
		}

		#endregion
    }
}
