using System;
using System.IO;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;

namespace Ellalin.Metrology.Hardware.Ramping
{
	public class CanVnPowfocRampStore : IRampStore
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(CanVnPowfocRampStore));

		/// <summary>
		/// Construction used in ramp store tests
		/// </summary>
		public CanVnPowfocRampStore()
		{
			ramps = new RampInfoCollection();
			rampDeviceConfig = new RampDeviceConfiguration();
			configDirectory = string.Empty;
		}

		public CanVnPowfocRampStore(string configDirectory, string configFilePath, RampStoreSectionBase configSection, RampDeviceConfiguration rampDeviceConfig)
			: this()
		{
			if (null == configDirectory)
			{
				throw new ArgumentNullException("configDirectory", "Configuration directory path is a null reference.");
			}
			if (null == configSection)
			{
				throw new ArgumentNullException("configSection", "Configuration section a null reference.");
			}
			if (null == rampDeviceConfig)
			{
				throw new ArgumentNullException("rampDeviceConfig", "Ramp device configuration is a null reference.");
			}
			CanVnPowfocRampStoreSection canVnPowfocRampStoreSection = configSection as CanVnPowfocRampStoreSection;
			if (null == canVnPowfocRampStoreSection)
			{
				throw new ArgumentException("Invalid ramp store configuration section.");
			}
			this.configDirectory = configDirectory;
			this.configFilePath = configFilePath;
			this.rampDeviceConfig = rampDeviceConfig;
			LoadRamps(canVnPowfocRampStoreSection);		
		}

		#region Private methods

		/// <summary>
		/// Load the ramp information from configuration section
		/// </summary>
		/// <param name="configSection"></param>
		private void LoadRamps(CanVnPowfocRampStoreSection configSection)
		{
			if (configSection.RampFiles != null)
			{
				foreach (CanVnPowfocRampSection rampSection in configSection.RampFiles)
				{
					if (!Path.IsPathRooted(rampSection.FileName))
					{
						// need to add path to ramp file. 
						string fullPath = Path.Combine(configFilePath, configDirectory);
						rampSection.FileName = Path.Combine(fullPath, rampSection.FileName);
					}

					if (rampSection.FileName.EndsWith("*"))
					{
						System.IO.FileInfo[] files = WildcardDirectoryInfo.GetFiles(rampSection.FileName);
						if (files.Length == 1)
						{
							rampSection.FileName = files[0].FullName;
						}
					}

					try
					{
						CanVnPowfocScanRamp ramp = new CanVnPowfocScanRamp(rampSection);
						SetScanRampDirection(ramp); // needs the config to calcluate the ramp file direction correctly
						SetScanRampRate(ramp, rampSection.Comment.FringesPerFrame);
						SetScanRampHiddenState(ramp, rampSection.Comment.IsHidden);
						RampInfo rampInfo = new RampInfo(ramp, ramp.GetRampSpecification());

						ramps.Add(rampInfo);

						if (rampSection.Derived != null && rampSection.Derived.Length > 0)
						{
							DeriveRamps(ramp, rampSection);
						}
					}
					catch (FileNotFoundException)
					{
						if (log.IsDebugEnabled)
						{
							log.Debug("Ramp file not found loading into PowfocRampStore, " + rampSection.FileName);
						}
					}
					catch (RampFileException)
					{
						if (log.IsDebugEnabled)
						{
							log.Debug("Attempt to load invalid ramp into PowfocRampStore, " + rampSection.FileName);
						}
					}
				}
			}
			{
				if (log.IsInfoEnabled)
				{
					string message = string.Format("CanVnPowfocRampStore loaded {0} ramps.", ramps.Count);
					log.Info(message);
				}
			}
		}

		private void DeriveRamps(CanVnPowfocScanRamp baseRamp, CanVnPowfocRampSection rampSection)
		{
			foreach (CanVnPowfocRampDescription derivedDescription in rampSection.Derived)
			{
				CanVnPowfocScanRamp derivedRamp = DeriveRamp(baseRamp, derivedDescription);
				RampInfo derivedRampInfo = new RampInfo(derivedRamp, derivedRamp.GetRampSpecification());
				this.ramps.Add(derivedRampInfo);
			}
		}

		private CanVnPowfocScanRamp DeriveRamp(CanVnPowfocScanRamp baseRamp, CanVnPowfocRampDescription derivedDescription)
		{
			ScanRampSpecification specification = new ScanRampSpecification();
			specification.CameraRate = derivedDescription.CameraRate;
			specification.RampSlope = derivedDescription.RampSlope;
			specification.ScanLength = derivedDescription.ScanLength;
			specification.ScanRampType = derivedDescription.ScanRampType;

			CanVnPowfocScanRamp derivedRamp = baseRamp.DeriveRamp(specification);
			derivedRamp.SetScanCalibration(derivedDescription.ScanCalibration);

			SetScanRampDirection(derivedRamp);
			SetScanRampRate(derivedRamp, derivedDescription.FringesPerFrame);
			SetScanRampHiddenState(derivedRamp, derivedDescription.IsHidden);
			SetScanRampObjectiveMagnification(derivedRamp, derivedDescription.ObjectiveMagnification);

			derivedRamp.SetFileName("+");

			return derivedRamp;
		}
		/// <summary>
		/// Is the next ramp derived from the ramp at index i?
		/// </summary>
		/// <param name="i">index of ramp being evaluated.</param>
		/// <returns>true if ramp at i+1 is derived from ramp at i, false if end of array or not.</returns>
		private bool IsNextRampDerived(int i)
		{
			bool result = true;
			if (i >= ramps.Count - 1)
			{
				result = false;
			}
			else
			{
				// increment i, get the next ramp and see if it is a derived ramp.
				IRamp ramp = ramps[++i].Ramp;
				CanVnPowfocRamp cvRamp = ramp as CanVnPowfocRamp;
				if (string.Compare(cvRamp.FileName, "+", true) != 0)
				{
					result = false;
				}
			}
			return result;
		}

        private void SetScanRampDirection(CanVnPowfocScanRamp ramp)
        {
            RampDirection rampDirection = RampDirection.Downward;

            if ((ramp.SlopePolarity == RampSlopePolarity.Positive && rampDeviceConfig.ScanningConfiguration.PositiveSlopeRampDirection == RampDirection.Upward) ||
                (ramp.SlopePolarity == RampSlopePolarity.Negative && rampDeviceConfig.ScanningConfiguration.PositiveSlopeRampDirection == RampDirection.Downward))
            {
                rampDirection = RampDirection.Upward;
            }

            ramp.RampDirection = rampDirection;
        }

        private static void SetScanRampRate(CanVnPowfocScanRamp ramp, double fringesPerFrame)
        {
            ramp.SetScanRate(fringesPerFrame);
        }

        private static void SetScanRampHiddenState(CanVnPowfocScanRamp ramp, bool isHidden)
        {
            ramp.SetHidden(isHidden);
        }

        private static void SetScanRampObjectiveMagnification(CanVnPowfocScanRamp ramp, double magnification)
        {
            ramp.SetObjectiveMagnification(Convert.ToSingle(magnification));
        }

        #endregion

        /// <summary>
        /// Get the ramp collection
        /// </summary>
        /// <returns>ramp collection object containing ramps from ramp store</returns>
        public RampCollection GetRamps()
		{
			RampCollection rampCollection = new RampCollection();
			ramps.CopyTo(rampCollection,0);
			return rampCollection;
		}

		/// <summary>
		/// Get the ramp collection
		/// </summary>
		/// <param name="type">The type of ramp to return</param>
		/// <returns>Ramp collection containing only ramps of the specified type</returns>
		RampCollection IRampStore.GetRamps(RampType type)
		{
			RampCollection rampCollection = new RampCollection();
			foreach (RampInfo rampInfo in this.ramps)
			{
				if (rampInfo.Ramp.RampType == type)
				{
					rampCollection.Add(rampInfo.Ramp);
				}
			}
			return rampCollection;
		}

		/// <summary>
		/// Get the ramp collection
		/// </summary>
		/// <param name="query">List of ramp types that you want back</param>
		/// <returns>Ramp collection containing only ramps that match the query</returns>
		public RampCollection GetRamps(IRampStoreQuery query)
		{
			RampCollection rampCollection = new RampCollection();
			foreach (RampInfo rampInfo in this.ramps)
			{
				if (query.DoesQueryMatchRamp(rampInfo.Ramp))
				{
					rampCollection.Add(rampInfo.Ramp);
				}
			}

			rampCollection.Sort();

			return rampCollection;
		}

		/// <summary>
		/// Gets a ramp that matches the specification described.
		/// </summary>
		/// <param name="rampSpecification">The ramp specification that describes the ramp we wish to obtain.</param>
		/// <returns>An ramp that matches the specification</returns>
		public IRamp GetRamp(IRampSpecification rampSpecification)
		{
			return ramps.GetRampInfoBySpecification(rampSpecification).Ramp;
		}

		public IRamp GetRamp(Guid rampId)
		{
			return ramps.GetRampInfoById(rampId).Ramp;
		}

		/// <summary>
		/// Ramp generation is not supported by this ramp store.
		/// </summary>
		/// <param name="specification">A ramp specification defining how the created ramp should differ from the passed in template.</param>
		/// <param name="template">A ramp template to base the derived ramp created.</param>
		public IRamp GenerateRamp(IRampSpecification specification, IRamp template)
		{
			throw new System.NotSupportedException("CAN powfoc ramp store does not support ramp generation.");	
		}

		/// <summary>
		/// Ramp generation is not supported by this ramp store.
		/// </summary>
		/// <param name="specification">A ramp specification defining the ramp to create.</param>
		public IRamp GenerateRamp(IRampSpecification specification)
		{
			throw new System.NotSupportedException("CAN powfoc ramp store does not support ramp generation.");
		}
		
		/// <summary>
		/// Add a ramp to the ramp store.
		/// </summary>
		/// <param name="ramp">the IRamp to be added</param>
		public void Add(IRamp ramp)
		{
			ramps.Add(new RampInfo(ramp, ramp.GetRampSpecification()));
		}

		/// <summary>
		/// Removes any ramp from the ramp store that has the same specification as the passed in ramp.
		/// </summary>
		/// <param name="ramp">The ramp that should be removed.</param>
		public void Remove(IRamp ramp)
		{
			if (ramp == null)
			{
				return;
			}

			IRampSpecification identifierRampSpecification = ramp.GetRampSpecification();
			RampInfoCollection removeRampInfoCollection = new RampInfoCollection();

			foreach (RampInfo rampInfo in ramps)
			{
				IRampSpecification rampSpecification = rampInfo.RampSpecification;
				if (identifierRampSpecification.Equals(rampSpecification))
				{
					removeRampInfoCollection.Add(rampInfo);
				}
			}
			foreach (RampInfo removeRampInfo in removeRampInfoCollection)
			{
				ramps.Remove(removeRampInfo);
			}
		}

        public RampStoreSectionBase ToRampStoreSection()
        {
            CanVnPowfocRampStoreSection rampStoreSection;

            rampStoreSection = new CanVnPowfocRampStoreSection();
			rampStoreSection.RampFiles = new CanVnPowfocRampSection[ramps.Count];
			rampStoreSection.StoreType = "CanVnPowfoc";

			for (int i = 0; i < ramps.Count; i++)
			{
				IRamp ramp = ramps[i].Ramp;
				CanVnPowfocRamp canVnPowfocRamp = ramp as CanVnPowfocRamp;

				rampStoreSection.RampFiles[i] = new CanVnPowfocRampSection();

				FileInfo fileInfo = new FileInfo(canVnPowfocRamp.FileName);

				rampStoreSection.RampFiles[i].FileName = fileInfo.Name;
				rampStoreSection.RampFiles[i].RampType = ramp.RampType;
				rampStoreSection.RampFiles[i].Comment = new CanVnPowfocRampDescription();
				rampStoreSection.RampFiles[i].Comment.ScanLength = canVnPowfocRamp.ScanLength;
				rampStoreSection.RampFiles[i].Comment.CameraRate = canVnPowfocRamp.CameraRate;
				rampStoreSection.RampFiles[i].Comment.RampSlope = canVnPowfocRamp.RampSlope;
				rampStoreSection.RampFiles[i].Comment.ScanCalibration = canVnPowfocRamp.ScanCalibration;
				rampStoreSection.RampFiles[i].Comment.IsHidden = ramp.IsHidden;
				if (canVnPowfocRamp is CanVnPowfocScanRamp)
				{
					rampStoreSection.RampFiles[i].Comment.ScanRampType = ((CanVnPowfocScanRamp)canVnPowfocRamp).ScanRampType;
					rampStoreSection.RampFiles[i].Comment.FringesPerFrame = ((CanVnPowfocScanRamp)canVnPowfocRamp).ScanRate.FringesPerFrame;
				}

				// If there are derived ramps attached to this ramp.
				if (this.IsNextRampDerived(i))
				{
					CanVnPowfocRampSection rampSection = rampStoreSection.RampFiles[i];

                    System.Collections.Generic.List<CanVnPowfocRampDescription> derivedSections = new System.Collections.Generic.List<CanVnPowfocRampDescription>();
					while (this.IsNextRampDerived(i))
					{
						ramp = this.ramps[++i].Ramp;
						canVnPowfocRamp = ramp as CanVnPowfocRamp;

						CanVnPowfocRampDescription description = new CanVnPowfocRampDescription();
						description.ScanLength = canVnPowfocRamp.ScanLength;
						description.CameraRate = canVnPowfocRamp.CameraRate;
						description.RampSlope = canVnPowfocRamp.RampSlope;
						description.ScanCalibration = canVnPowfocRamp.ScanCalibration;
						description.ObjectiveMagnification = canVnPowfocRamp.ObjectiveMagnification;
						description.IsHidden = ramp.IsHidden;
						if (canVnPowfocRamp is CanVnPowfocScanRamp)
						{
							description.ScanRampType = ((CanVnPowfocScanRamp)canVnPowfocRamp).ScanRampType;
							description.FringesPerFrame = ((CanVnPowfocScanRamp)canVnPowfocRamp).ScanRate.FringesPerFrame;
						}

						derivedSections.Add(description);
					}

					rampSection.Derived = new CanVnPowfocRampDescription[derivedSections.Count];
					for (int j = 0; j < derivedSections.Count; j++)
					{
						rampSection.Derived[j] = derivedSections[j];
					}
				}
			}

            rampStoreSection.RampFiles = Array.FindAll<CanVnPowfocRampSection>(rampStoreSection.RampFiles, delegate(CanVnPowfocRampSection section) { return section != null; });
            return rampStoreSection;
        }
		#region private Data fields

		private string configDirectory;
		private string configFilePath;
		private RampInfoCollection ramps;
		private RampDeviceConfiguration rampDeviceConfig;

		#endregion Private Data fields
	}
}
