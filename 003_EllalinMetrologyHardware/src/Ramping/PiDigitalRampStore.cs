using System;
using System.Data;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Ellalin.Metrology;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Settings;
using Ellalin.Metrology.Common.Logging;

using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.Bridge;
using Ellalin.Metrology.Can.Bridge.Converters;
using Ellalin.Metrology.Can.EllalinCan.Bridge;

namespace Ellalin.Metrology.Hardware.Ramping
{
	/// <summary>
	/// Ramp database that stores ramp information retrieved from a CAN bridge device.
	/// </summary>
	public class PiDigitalRampStore : IRampStore
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(PiDigitalRampStore));

		/// <summary>
		/// Ramp collection.
		/// </summary>
		private RampInfoCollection ramps;

		private Dictionary<Int32, RampInfoCollection> slottedRamps; 

		/// <summary>
		/// Ramp device configuration.
		/// </summary>
		private RampDeviceConfiguration rampDeviceConfig;

		/// <summary>
		/// Initializes a new instance of the <see cref="PiDigitalRampStore"/> class.
		/// </summary>
		public PiDigitalRampStore()
		{
			this.ramps = new RampInfoCollection();
			this.rampDeviceConfig = new RampDeviceConfiguration();
			this.slottedRamps = new System.Collections.Generic.Dictionary<Int32, RampInfoCollection>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PiDigitalRampStore"/> class.
		/// </summary>
		/// <param name="configDirectory">Device configuration directory.</param>
		/// <param name="configFilePath">Directory of device configuration file.</param>
		/// <param name="configSection">Ramp store configuration.</param>
		/// <param name="rampDeviceConfig">Ramp device configuration.</param>
		public PiDigitalRampStore(string configDirectory, string configFilePath, RampStoreSectionBase configSection, RampDeviceConfiguration rampDeviceConfig)
			: this()
		{
			if (configSection == null)
				throw new ArgumentNullException("configSection", "Configuration section a null reference.");

			if (rampDeviceConfig == null)
				throw new ArgumentNullException("rampDeviceConfig", "Ramp device configuration is a null reference.");

			PiDigitalRampStoreSection rampStoreSection = configSection as PiDigitalRampStoreSection;

			if (rampStoreSection == null)
				throw new ArgumentException("Invalid ramp store configuration section.");

			this.rampDeviceConfig = rampDeviceConfig;
			
			this.LoadRamps(rampStoreSection, this.rampDeviceConfig.DigitalScanningConfiguration.PreValidateRamps);
		}

		public void ValidateAllRamps(EllalinBridgeDigitalRampNode rampNode)
		{
			// validate ramp if support from CAN target device
			if (rampNode.CanQueryAmplitudeAndVelocity == true)
			{
				//Don't modify the collection while it's being enumerated.
				RampInfoCollection localRampInfoCollection = new RampInfoCollection(ramps);
				foreach (RampInfo ramp_info in localRampInfoCollection)
				{
					var pi_digital_ramp = ramp_info.Ramp as PiDigitalRamp;

					if (pi_digital_ramp != null)
					{
                        try
                        {
                            pi_digital_ramp.ValidateRamp(rampNode);
                            if (!pi_digital_ramp.IsValidRamp)
                            {
                                this.ramps.Remove(ramp_info);

                                if (log.IsInfoEnabled)
                                    log.InfoFormat("Removed ramp number {0} from the ramp store. It is invalid.", pi_digital_ramp.SlotNum);
                            }
                        }
                        catch (ArgumentException)
                        {
                            this.ramps.Remove(ramp_info);

                            if (log.IsInfoEnabled)
                                log.InfoFormat("Removed ramp {0} from the ramp store. The ramp configuration file specified a ramp at " +
                                    "slot {0} where none exists on the device.", pi_digital_ramp.SlotNum);
                        }
                        catch (ConstraintException ce)
                        {
                            this.ramps.Remove(ramp_info);

                            if (log.IsInfoEnabled)
                                log.InfoFormat("Removed ramp number {0} from the ramp store. There is a configuration error with the digital ramp at slot {0}. {1} while the ramp configuration specified [{2}um, {3}nm/f].",
                                   pi_digital_ramp.SlotNum,
                                   ce.Message,
                                   pi_digital_ramp.ScanLength,
                                   pi_digital_ramp.RampVelocity);
                        }
                    }
				}	
			}
		}

		private bool AddRampToRampStore(bool prevalidateRamps, PiDigitalRamp ramp)
		{
			if (!prevalidateRamps && this.slottedRamps[ramp.SlotNum].Count >= 1)
			{
				PiDigitalRamp loaded_ramp = null;

				for (int i = 0; i < this.slottedRamps[ramp.SlotNum].Count; i++)
				{
					loaded_ramp = this.slottedRamps[ramp.SlotNum][0].Ramp as PiDigitalRamp;

					if (loaded_ramp != null)
						break;
				}

				if (loaded_ramp != null)
				{
					if (loaded_ramp.ScanLength != ramp.ScanLength || loaded_ramp.RampVelocity != ramp.RampVelocity || loaded_ramp.SlopePolarity != ramp.SlopePolarity)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Loads scanning ramps described by a configuration section.
		/// </summary>
		/// <param name="storeSection">Ramp store configuration section.</param>
		private void LoadRamps(PiDigitalRampStoreSection storeSection, bool prevalidateRamps)
		{
			if (storeSection == null)
				throw new ArgumentNullException("storeSection");
			
			if (storeSection.Ramps != null)
			{
				foreach (PiDigitalRampSection piDigitalRampSection in storeSection.Ramps) //for each slot
				{					
					if (piDigitalRampSection.Comments != null)
					{
						for (int index = 0; index < piDigitalRampSection.Comments.Length; index++) //for each ramp
						{
							try
							{
								PiDigitalScanRamp pi_digital_scan_ramp = new PiDigitalScanRamp(piDigitalRampSection, index);
								this.SetScanRampDirection(pi_digital_scan_ramp);
								pi_digital_scan_ramp.SetScanOffset();
                                pi_digital_scan_ramp.SetTimeUntilScanOffset();
                                                                							
								RampInfo rampInfo = new RampInfo(pi_digital_scan_ramp, pi_digital_scan_ramp.GetRampSpecification());

								if (!this.slottedRamps.ContainsKey(pi_digital_scan_ramp.SlotNum))
									this.slottedRamps.Add(pi_digital_scan_ramp.SlotNum, new RampInfoCollection());

								if (this.AddRampToRampStore(prevalidateRamps, pi_digital_scan_ramp))
								{
									this.slottedRamps[pi_digital_scan_ramp.SlotNum].Add(rampInfo);
									this.ramps.Add(rampInfo);
								}
								else
								{
									this.slottedRamps[pi_digital_scan_ramp.SlotNum].Add(rampInfo);
								}

							}
							catch (Exception ex)
							{
								if (log.IsErrorEnabled)
								{
									string message = String.Format("Attempt to load invalid ramp into PiDigitalRampStore, {0}.{1}Details: {2}", piDigitalRampSection.FileName, Environment.NewLine, ex.Message);
									log.Error(message, ex);
								}

							}
						}
					}
				}
			}

			if (log.IsInfoEnabled)
				log.InfoFormat("PiDigitalRampStore loaded {0} ramps.", ramps.Count);
		}

		private void SetScanRampDirection(PiDigitalRamp ramp)
		{
			RampDirection rampDirection = RampDirection.Downward;

			// Determine the ramp direction based on the configured direction and the actual slop of the ramp
			if ((ramp.SlopePolarity == RampSlopePolarity.Positive && this.rampDeviceConfig.ScanningConfiguration.PositiveSlopeRampDirection == RampDirection.Upward) ||
				(ramp.SlopePolarity == RampSlopePolarity.Negative && this.rampDeviceConfig.ScanningConfiguration.PositiveSlopeRampDirection == RampDirection.Downward))
			{
				rampDirection = RampDirection.Upward;
			}

			ramp.SetRampDirection(rampDirection);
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

			retval.Sort();

			return retval;
		}

		public IRamp GetRamp(IRampSpecification rampSpecification)
		{
			if (this.ramps != null)
			{
                RampInfo ramp = ramps.GetRampInfoBySpecification(rampSpecification);
                if (ramp != null)
					return ramp.Ramp;

                ScanRampSpecification scanSpec = rampSpecification as ScanRampSpecification;
                if( scanSpec != null //spec is a scan spec.
                    && scanSpec.ScanRampType == ScanRampType.SinPsi ) //type is sinPsi
                {
                    //allow a small tolerance in the ramp length. This will allow us to try to
                    //find a suitable alternate ramp if one has already been built for a similar,
                    //but not exact, scan length.
                    ScanRampStoreQuery sinPsiQuery = new ScanRampStoreQuery();
                    sinPsiQuery.SetQueryParameters( ScanRampStoreQuery.QueryParameters.CameraRate
                                                | ScanRampStoreQuery.QueryParameters.ScanRampType
                                                | ScanRampStoreQuery.QueryParameters.MinimumScanLength
                                                | ScanRampStoreQuery.QueryParameters.MaximumScanLength );
                    sinPsiQuery.CameraRate = scanSpec.CameraRate; 
                    sinPsiQuery.ScanRampType = ScanRampType.SinPsi; 
                    sinPsiQuery.ScanLength = scanSpec.ScanLength;
                    sinPsiQuery.MinimumScanlength = scanSpec.ScanLength * 0.96;//+-4%
                    sinPsiQuery.MaximumScanlength = scanSpec.ScanLength * 1.04;

                    RampCollection sinPsiRamps = GetRamps( sinPsiQuery );

                    //if a matching sinPsi ramp is found return it or return null
                    if( sinPsiRamps.Count == 1 )
                    {
                        return sinPsiRamps[0];
                    }
                }
			}

			return null;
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
			throw new NotSupportedException("CAN PI Digital ramp store does not support ramp generation.");
		}

		/// <summary>
		/// Generates a new ramp based on the loaded ramps.
		/// </summary>
		/// <param name="specification">Ramp specification.</param>
		/// <returns>New ramp object.</returns>
		/// <exception cref="NotSupportedException">Ramp generation is not supported by the ramp store.</exception>
		public IRamp GenerateRamp(IRampSpecification specification)
		{ 
			throw new NotSupportedException("CAN PI Digital ramp store does not support ramp generation.");
		}

		/// <summary>
		/// Adds a ramp.
		/// </summary>
		/// <param name="ramp">Ramp to add.</param>
		/// <exception cref="NotSupportedException">Adding ramps is not supported by the ramp store.</exception>
		public void  Add(IRamp ramp)
		{
			throw new NotSupportedException("CAN PI Digital ramp store does not support adding ramps.");
		}

		/// <summary>
		/// Removes a ramp.
		/// </summary>
		/// <param name="ramp">Ramp to remove.</param>
		/// <exception cref="NotSupportedException">Removing ramps is not supported by the ramp store.</exception>
		public void Remove(IRamp ramp)
		{
			throw new NotSupportedException("CAN PI Digital ramp store does not support removing ramps.");
		}

		/// <summary>
		/// Converts this instance to a ramp store configuration object.
		/// </summary>
		/// <returns>Ramp store configuration section.</returns>
		public RampStoreSectionBase ToRampStoreSection()
		{
			PiDigitalRampStoreSection rampStoreSection = new PiDigitalRampStoreSection();
			rampStoreSection.Ramps = new PiDigitalRampSection[slottedRamps.Count];
			rampStoreSection.StoreType = "PiDigital";

			int i = 0;
			bool newRamp = false;
			foreach (var slot in slottedRamps.Values)
			{
				int j = 0;
				foreach (RampInfo ramp in slot)
				{
					var rampInfo = ramp.Ramp;
					var triplePztScanRamp = rampInfo as PiDigitalScanRamp;  

					if (triplePztScanRamp != null)
					{
						if (!newRamp)
						{
							rampStoreSection.Ramps[i] = new PiDigitalRampSection();
							rampStoreSection.Ramps[i].FileName = triplePztScanRamp.SlotNum.ToString();
							rampStoreSection.Ramps[i].RampType = triplePztScanRamp.RampType;
							rampStoreSection.Ramps[i].Comments = new PiDigitalRampDescription[slot.Count];
							newRamp = true;
						}
						rampStoreSection.Ramps[i].Comments[j] = new PiDigitalRampDescription();
						rampStoreSection.Ramps[i].Comments[j].ScanRampType = triplePztScanRamp.ScanRampType;
						rampStoreSection.Ramps[i].Comments[j].ScanLength = triplePztScanRamp.ScanLength;
						rampStoreSection.Ramps[i].Comments[j].SlopePolarity = triplePztScanRamp.SlopePolarity;
						rampStoreSection.Ramps[i].Comments[j].CameraRate = triplePztScanRamp.CameraRate;
						rampStoreSection.Ramps[i].Comments[j].FringesPerFrame = triplePztScanRamp.ScanRate.FringesPerFrame;
						rampStoreSection.Ramps[i].Comments[j].RampSlope = triplePztScanRamp.RampSlope;
						rampStoreSection.Ramps[i].Comments[j].ScanCalibration = triplePztScanRamp.ScanCalibration;
						rampStoreSection.Ramps[i].Comments[j].ObjectiveMagnification = triplePztScanRamp.ObjectiveMagnification;
						rampStoreSection.Ramps[i].Comments[j].IsHidden = triplePztScanRamp.IsHidden;
					}
					j++;
				}
				i++;
				newRamp = false;
			} 
			 
			return rampStoreSection;
		}

		#endregion
	}
}
