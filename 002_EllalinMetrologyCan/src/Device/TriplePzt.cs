namespace Ellalin.Metrology.Can.Device
{
    #region Using Directives

    using ErrorHandling;
    using DS301;
    using Configuration;

    using System;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;

    #endregion Using Directives

    [ActivationFactory("TriplePzt", false)]
    public class TriplePzt : CanNode
    {
        #region Public Methods

        [System.CLSCompliant(false)]
        public TriplePzt(IDS301Device dev)
            : base(dev)
        {
            rampState = RampState.Unknown;
            driverState = TriplePztDriverStatus.None;
            ramps = new TriplePztRamp[MaxRampSlots];
        }

        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            InitializeTransmitPdoProcessing();
            MakeDeviceStateCurrent();
            SetHardwareDeviceState(Ellalin.Metrology.Instrument.Interfaces.Component.HardwareDeviceState.Up);
        }

        private void InitializeTransmitPdoProcessing()
        {
            InnerTransmitPdoDataProcessors.Clear();

            foreach (PdoMap pdoMap in Dictionary.TransmitPdoMaps)
            {
                PdoDataProcessor dataProcessor = null;
                if (pdoMap.IsEnabled)
                {
                    PdoVarObjectCollection varObjects = pdoMap.PdoVarObjects;
                    foreach (PdoVarObject pdoVarObject in varObjects)
                    {
                        // Process ramp status PDOs.
                        if ((RampControlRegisterIndex.Index == pdoVarObject.MappedObject.Index) && (RampControlRegisterIndex.SubIndex == pdoVarObject.MappedObject.SubIndex))
                        {
                            dataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveRampState);
                        }

                        if ((null != dataProcessor) && (!InnerTransmitPdoDataProcessors.Contains(dataProcessor)))
                        {
                            InnerTransmitPdoDataProcessors.Add(dataProcessor);
                        }

                        dataProcessor = null;
                    }
                }
            }
        }

        protected override void VerifyDeviceConfiguration()
        {
            VerifyCommunicationVarObject(RampControlRegisterIndex);
            VerifyCommunicationVarObject(RampSelectRegisterIndex);

            numberRampSlots = 0;
            // Verify ramp slots until number of ramp slots exceeds max.
            for (int i = 0; i < MaxRampSlots; i++)
            {
                if (null == Dictionary.RecordObjects[RampStructureBaseRegisterIndex.Index + i])
                {
                    break;
                }

                VerifyCommunicationVarObject(RampStatusBaseRegisterIndex.Index + i, RampStatusBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampTriggerBaseRegisterIndex.Index + i, RampTriggerBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampSizeBaseRegisterIndex.Index + i, RampSizeBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampRateBaseRegisterIndex.Index + i, RampRateBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampBufferBaseRegisterIndex.Index + i, RampBufferBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampChannelGainABaseRegisterIndex.Index + i, RampChannelGainABaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampChannelGainBBaseRegisterIndex.Index + i, RampChannelGainBBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampChannelGainCBaseRegisterIndex.Index + i, RampChannelGainCBaseRegisterIndex.SubIndex);

                ++numberRampSlots;
            }

            VerifyCommunicationVarObject(VsyncFrequencyRegisterIndex);
            VerifyCommunicationVarObject(PztRdacRegisterIndex);
            VerifyCommunicationVarObject(PztMdacARegisterIndex);
            VerifyCommunicationVarObject(PztMdacBRegisterIndex);
            VerifyCommunicationVarObject(PztMdacCRegisterIndex);
            VerifyCommunicationVarObject(ConfigRegisterIndex);

            VerifyCommunicationVarObject(HvHighLimitRegisterIndex);
            VerifyCommunicationVarObject(HvLowLimitRegisterIndex);
            VerifyCommunicationVarObject(HvInputRegisterIndex);

            VerifyCommunicationVarObject(ChannelAVoltageIndex);
            VerifyCommunicationVarObject(ChannelBVoltageIndex);
            VerifyCommunicationVarObject(ChannelCVoltageIndex);
        }

        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            ClearAllDataProcessorSignals();

            HighResolutionTimer timer = new HighResolutionTimer();
            timer.Start();
            RequestAllTransmitPDOs();

            // read states manually if not supporting device state mapping
            if (false == Dictionary.IsPdoMapped(PdoType.Transmission, RampControlRegisterIndex.Index, RampControlRegisterIndex.SubIndex))
            {
                OnRampStateChanged(new RampStateChangedEventArgs((RampState)GetRampStatusRegister()));
            }

            bool result = WaitAllPdoDataProcessed(1000);
            log.Debug("MakeDeviceStateCurrent WaitAllPdoDataProcessed returned - " +
                      result + ", in " +
                      timer.ElapsedMilliseconds + " ms.");

            if (!result)
            {
                throw new ApplicationException("MakeDeviceStateCurrent unable to update status.");
            }

            driverState = (TriplePztDriverStatus)GetDriverStatusRegister();
            selectedRamp = (int)GetSelectedRampRegister();
            // Update current ramp status.
            UpdateRampStatus();
        }

        private void UpdateRampStatus()
        {
            for (uint i = 0; i < numberRampSlots; i++)
            {
                UpdateRampStatus(i + 1);
            }
        }

        private void UpdateRampStatus(uint rampIndex)
        {
            if (null == ramps[rampIndex - 1])
            {
                ramps[rampIndex - 1] = new TriplePztRamp();
            }

            TriplePztRamp ramp = ramps[rampIndex - 1];

            ramp.RampRate = GetRampRateRegister(rampIndex);
            ramp.TriggerStartFrame = (int)GetTriggerFrameRegister(rampIndex);
            ramp.TripleGainA = (ushort)GetRampGainRegister(rampIndex, 1);
            ramp.TripleGainB = (ushort)GetRampGainRegister(rampIndex, 2);
            ramp.TripleGainC = (ushort)GetRampGainRegister(rampIndex, 3);
            ramp.RampValid = GetRampValidStatus(rampIndex);
        }

        protected override void RegisterPdoEvents()
        {
            RegisterTrasmitPdos();
        }

        private void RegisterTrasmitPdos()
        {
            foreach (PdoMap pdo in Dictionary.TransmitPdoMaps)
            {
                if (pdo.IsEnabled)
                {
                    RegisterPdoWithDataProcessorFramework(new DS301.Pdo(pdo.CobId, 0));
                }
            }
        }

        private void OnReceiveRampState(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string msg = string.Format("ID:{0} OnReceiveRampState", NodeId.ToString("X"));
                log.Debug(msg);
            }

            byte[] buffer = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);

            if (null != buffer)
            {
                OnRampStateChanged(new RampStateChangedEventArgs((RampState)buffer[0]));
            }
        }

        protected virtual void OnRampStateChanged(RampStateChangedEventArgs e)
        {
            if (rampState != e.State)
            {
                if (log.IsDebugEnabled)
                {
                    string msg = string.Format("ID:{0} OnRampStateChanged - current: {1}, new: {2}", NodeId.ToString("X"), rampState, e.State);
                    log.Debug(msg);
                }

                rampState = e.State;

                if (null != RampStateChanged)
                {
                    RampStateChanged(this, e);
                }
            }
        }

        /// <summary>
        /// Register an event to receive CAN EMCY events.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {
            canEmcyEvent = new EventHandler<CanEmcyReceivedEventArgs>(OnReceiveCanEmergency);
            DS301Device.RegisterCanEmcyEvent(NodeId, canEmcyEvent);
        }

        private static void OnReceiveCanEmergency(object sender, CanEmcyReceivedEventArgs e)
        {
        }

        public byte GetRampStatusRegister()
        {
            return GetDeviceDictionaryByte(RampControlRegisterIndex);
        }

        /// <summary>
        /// Gets the currently selected ramp.
        /// </summary>
        /// <returns>Returns the currently selected ramp's index.</returns>
        [System.CLSCompliant(false)]
        public uint GetSelectedRamp()
        {
            return Convert.ToUInt32(selectedRamp);
        }

        /// <summary>
        /// Gets the ramp index of the last ramp selected.
        /// </summary>
        /// <returns>Last selected ramp's index (1-based index).</returns>
        [System.CLSCompliant(false)]
        public uint GetSelectedRampRegister()
        {
            byte ramp = GetDeviceDictionaryByte(RampSelectRegisterIndex);
            return ramp + 1u;
        }

        [System.CLSCompliant(false)]
        public void SetSelectedRamp(uint rampIndex)
        {
            IdentityObject identity = DS301Device.CommunicationProfile.Identity;
            uint productCode = identity.ProductCode;
            ushort majorRevision = identity.MajorRevisionNumber;
            ushort minorRevision = identity.MinorRevisionNumber;

            bool resetSelectedRamp = true;

            productCode = productCode / 100;
            const uint smallAperture = 6450121;  //HQP301-6128-XL Small Aperture
            if (productCode == smallAperture)
            {
                resetSelectedRamp = ((majorRevision == ResetSelectedRampMajorRevision) && (minorRevision >= ResetSelectedRampMinorRevisionStart) && 
                                    (minorRevision <= ResetSelectedRampMinorRevisionEnd));
            }

            bool skip = !resetSelectedRamp && (rampIndex == selectedRamp);
            if (!skip)
            {
                SetSelectedRampRegister(rampIndex);
            }
        }

        /// <summary>
        /// Sets the ramp structure slot to be loaded into the PZT controller with
        /// the ramp rate, ramp trigger, and ramp buffer.
        /// </summary>
        /// <param name="rampIndex">Index of ramp structure (1 based index).</param>
        [System.CLSCompliant(false)]
        public void SetSelectedRampRegister(uint rampIndex)
        {
            byte ramp = checked((byte)(rampIndex - 1));
            SetDeviceDictionaryValue(RampSelectRegisterIndex, ramp);
            selectedRamp = Convert.ToInt32(rampIndex);
        }

        /// <summary>
        /// Starts a ramp running for any and all configured PZT channels.
        /// </summary>
        public void StartRamp()
        {
            byte value = 0x00;

            SetDeviceDictionaryValue(RampControlRegisterIndex, value);
        }

        /// <summary>
        /// Aborts the last ramp started.
        /// </summary>
        public void AbortRamp()
        {
            byte value = 0x80; // 1 << 7

            SetDeviceDictionaryValue(RampControlRegisterIndex, value);
        }

        [System.CLSCompliant(false)]
        public bool IsRampValid(uint rampIndex)
        {
            return ramps[rampIndex - 1].RampValid;
        }

        private bool GetRampValidStatus(uint rampIndex)
        {
            bool isValid = false;
            byte status = GetDeviceDictionaryByte((ushort)(RampStatusBaseRegisterIndex.Index + rampIndex - 1), RampStatusBaseRegisterIndex.SubIndex);

            if (1 == status)
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Gets the trigger frame number at which the ramp will start.
        /// </summary>
        /// <returns>Returns the trigger frame number which the ramp is configured to start.</returns>
        [System.CLSCompliant(false)]
        public uint GetTriggerFrame(uint rampIndex)
        {
            return Convert.ToUInt32(ramps[rampIndex - 1].TriggerStartFrame);
        }

        /// <summary>
        /// Gets the trigger frame number at which the ramp will start.
        /// </summary>
        /// <returns>Returns the trigger frame number which the ramp is configured to start.</returns>
        [System.CLSCompliant(false)]
        public uint GetTriggerFrameRegister(uint rampIndex)
        {
            return GetDeviceDictionaryUInt16((ushort)(RampTriggerBaseRegisterIndex.Index + rampIndex - 1), RampTriggerBaseRegisterIndex.SubIndex);
        }

        /// <summary>
        /// Sets the frame number at which the ramp can start.
        /// </summary>
        /// <param name="triggerFrame">The frame number the ramp should start</param>
        [System.CLSCompliant(false)]
        public void SetTriggerFrame(uint rampIndex, uint triggerFrame)
        {
            if (triggerFrame != ramps[rampIndex - 1].TriggerStartFrame)
            {
                SetTriggerFrameRegister(rampIndex, triggerFrame);
            }
        }

        /// <summary>
        /// Sets the frame number at which the ramp can start.
        /// </summary>
        /// <param name="triggerFrame">The frame number the ramp should start</param>
        [System.CLSCompliant(false)]
        public void SetTriggerFrameRegister(uint rampIndex, uint triggerFrame)
        {
            ushort value = (ushort)triggerFrame;
            ushort index = (ushort)(RampTriggerBaseRegisterIndex.Index + rampIndex - 1);
            CanIndex can_index = new CanIndex(index, RampTriggerBaseRegisterIndex.SubIndex, true, RampTriggerBaseRegisterIndex.DisplayName);

            SetDeviceDictionaryValue(can_index, value);

            ramps[rampIndex - 1].TriggerStartFrame = checked((int)triggerFrame);
        }

        /// <summary>
        /// Gets the size of the ramp including any/all channels configured.
        /// </summary>
        /// <returns>The number of frames in the active ramp (independent of any subsampling).</returns>
        [System.CLSCompliant(false)]
        public uint GetRampSize(uint rampIndex)
        {
            return GetDeviceDictionaryUInt16((ushort)(RampSizeBaseRegisterIndex.Index + rampIndex - 1), RampSizeBaseRegisterIndex.SubIndex);
        }

        /// <summary>
        /// Gets the ramp rate.  The rate is the number of video frames between sampling points in the ramp.
        /// </summary>
        /// <returns>Ramp rate.</returns>
        [System.CLSCompliant(false)]
        public float GetRampRate(uint rampIndex)
        {
            return ramps[rampIndex - 1].RampRate;
        }

        /// <summary>
        /// Gets the ramp rate.  The rate is the number of video frames between sampling points in the ramp.
        /// </summary>
        /// <returns>Ramp rate.</returns>
        [System.CLSCompliant(false)]
        public float GetRampRateRegister(uint rampIndex)
        {
            return GetDeviceDictionarySingle((ushort)(RampRateBaseRegisterIndex.Index + rampIndex - 1), RampRateBaseRegisterIndex.SubIndex);
        }

        /// <summary>
        /// Sets the ramp rate.
        /// </summary>
        /// <param name="rampRate">Video frames between sample points in the ramp.</param>
        [System.CLSCompliant(false)]
        public void SetRampRate(uint rampIndex, float rampRate)
        {
            if (rampRate != ramps[rampIndex - 1].RampRate)
            {
                SetRampRateRegister(rampIndex, rampRate);
            }
        }

        /// <summary>
        /// Sets the ramp rate.
        /// </summary>
        /// <param name="rampRate">Video frames between sample points in the ramp.</param>
        [System.CLSCompliant(false)]
        public void SetRampRateRegister(uint rampIndex, float rampRate)
        {
            ushort index = (ushort)(RampRateBaseRegisterIndex.Index + rampIndex - 1);
            CanIndex can_index = new CanIndex(index, RampRateBaseRegisterIndex.SubIndex, true, RampRateBaseRegisterIndex.DisplayName);

            SetDeviceDictionaryValue(can_index, rampRate);

            ramps[rampIndex - 1].RampRate = rampRate;
        }

        /// <summary>
        /// Gets the values from the ramp buffer.
        /// </summary>
        /// <returns>Ramp values (16bit ramp value).</returns>
        [System.CLSCompliant(false)]
        public ushort[] GetRampBuffer(uint rampIndex)
        {
            ushort index = (ushort)(RampBufferBaseRegisterIndex.Index + rampIndex - 1);
            CanIndex can_index = new CanIndex(index, RampBufferBaseRegisterIndex.SubIndex, true, RampBufferBaseRegisterIndex.DisplayName);
            const int SdoXferSize = 32768;  // Max number bytes of the ramp buffer to read at the same time.
            byte[] byteBuffer = GetDeviceDictionaryByteArray(can_index, SdoXferSize);
            ushort[] buffer = new ushort[SdoXferSize / 2];

            // Convert byte array into ramp array buffer.
            for (int i = 0; i < (SdoXferSize / 2); ++i)
            {
                buffer[i] = BitConverter.ToUInt16(byteBuffer, i * 2);
            }

            return buffer;
        }

        /// <summary>
        /// Sets the values into the ramp buffer.
        /// </summary>
        /// <param name="buffer">Ramp values (16bit ramp value).</param>
        [System.CLSCompliant(false)]
        public void SetRampBuffer(uint rampIndex, ushort[] buffer)
        {
            if (null == buffer)
            {
                throw new ArgumentNullException("buffer", "BridgeVirtualNode.SetRampBuffer");
            }

            byte[] byteBuffer = new byte[buffer.Length * 2];
            Buffer.BlockCopy(buffer, 0, byteBuffer, 0, buffer.Length * 2);

            ushort index = (ushort)(RampBufferBaseRegisterIndex.Index + rampIndex - 1);
            CanIndex can_index = new CanIndex(index, RampBufferBaseRegisterIndex.SubIndex, true, RampBufferBaseRegisterIndex.DisplayName);

            SetDeviceDictionaryValue(can_index, byteBuffer);

            ramps[rampIndex - 1].RampValid = GetRampValidStatus(rampIndex);
        }

        /// <summary>
        /// Gets the ramp gain value for the specified PZT channel
        /// </summary>
        /// <param name="channel">PZT channel (1 based index).</param>
        /// <returns>Returns the ramp gain in DAC counts.</returns>
        [System.CLSCompliant(false)]
        public uint GetRampGain(uint rampIndex, byte channel)
        {
            return ramps[rampIndex - 1].GetTripleGain(channel);
        }

        /// <summary>
        /// Gets the ramp gain value for the specified PZT channel
        /// </summary>
        /// <param name="channel">PZT channel (1 based index).</param>
        /// <returns>Returns the ramp gain in DAC counts.</returns>
        [System.CLSCompliant(false)]
        public uint GetRampGainRegister(uint rampIndex, byte channel)
        {
            const byte channelA = 1;
            const byte channelB = 2;
            const byte channelC = 3;

            switch (channel)
            {
                case channelA:
                    return GetDeviceDictionaryUInt16((ushort)(RampChannelGainABaseRegisterIndex.Index + rampIndex - 1), RampChannelGainABaseRegisterIndex.SubIndex);
                case channelB:
                    return GetDeviceDictionaryUInt16((ushort)(RampChannelGainBBaseRegisterIndex.Index + rampIndex - 1), RampChannelGainBBaseRegisterIndex.SubIndex);
                case channelC:
                    return GetDeviceDictionaryUInt16((ushort)(RampChannelGainCBaseRegisterIndex.Index + rampIndex - 1), RampChannelGainCBaseRegisterIndex.SubIndex);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Sets the ramp gain value for the specified PZT channel
        /// </summary>
        /// <param name="channel">PZT channel (1 based index).</param>
        /// <param name="gain">Ramp gain in DAC counts.</param>
        [System.CLSCompliant(false)]
        public void SetRampGain(uint rampIndex, byte channel, uint gain, bool skipWriteIfCurrent)
        {
            CanIndex index = null;

            if (skipWriteIfCurrent)
            {
                if (gain == ramps[rampIndex - 1].GetTripleGain(channel))
                {
                    return;
                }
            }

            const byte channelA = 1;
            const byte channelB = 2;
            const byte channelC = 3;

            switch (channel)
            {
                case channelA:
                    index = new CanIndex(checked((ushort)(RampChannelGainABaseRegisterIndex.Index + rampIndex - 1)), RampChannelGainABaseRegisterIndex.SubIndex, true, RampChannelGainABaseRegisterIndex.DisplayName);
                    break;
                case channelB:
                    index = new CanIndex(checked((ushort)(RampChannelGainBBaseRegisterIndex.Index + rampIndex - 1)), RampChannelGainBBaseRegisterIndex.SubIndex, true, RampChannelGainBBaseRegisterIndex.DisplayName);
                    break;
                case channelC:
                    index = new CanIndex(checked((ushort)(RampChannelGainCBaseRegisterIndex.Index + rampIndex - 1)), RampChannelGainCBaseRegisterIndex.SubIndex, true, RampChannelGainCBaseRegisterIndex.DisplayName);
                    break;
            }

            if (index != null)
            {
                SetDeviceDictionaryValue(index, Convert.ToUInt16(gain));
                ramps[rampIndex - 1].SetTripleGain(channel, Convert.ToUInt16(gain));
            }
        }

        /// <summary>
        /// Sets the ramp gain value for all 3 PZT channels using the specified common ramp index.
        /// </summary>
        /// <param name="gainA">Ramp gain for PZT channel A in DAC counts.</param>
        /// <param name="gainB">Ramp gain for PZT channel B in DAC counts.</param>
        /// <param name="gainC">Ramp gain for PZT channel C in DAC counts.</param>
        [System.CLSCompliant(false)]
        public void SetRampGain(uint rampIndex, uint gainA, uint gainB, uint gainC, bool skipWriteIfCurrent)
        {
            SetRampGain(rampIndex, 1, gainA, skipWriteIfCurrent);
            SetRampGain(rampIndex, 2, gainB, skipWriteIfCurrent);
            SetRampGain(rampIndex, 3, gainC, skipWriteIfCurrent);
        }

        /// <summary>
        /// Gets the maximum allowed ramp gain (short limits)
        /// Note: The maximum allowed ramp gain can be different than a ramp's setable
        /// maximum gain, only for low maximum gain (for example, the ADR's small aperture can
        /// not be set to > 5000, even though he maximum ramp gain is still 16383)
        /// </summary>
        /// <returns>Returns the maximum for short ramps.</returns>
        public double GetMaximumRampGain()
        {
            // Read short ramp HighLimit
            VarObject varObject = Dictionary.VarObjects.GetVarObjectByIndex(RampChannelGainABaseRegisterIndex);
            uint max;

            DictionaryEntryConverter.TryParseUInt32(varObject.HighLimit, out max, DefaultMaxGain);

            return max;
        }

        /// <summary>
        /// Gets the PZT vsync frequency register.
        /// </summary>
        /// <returns>Returns the frequency of video frames generated by the piezo driver.</returns>
        public float GetVsyncFrequency()
        {
            return GetDeviceDictionarySingle(VsyncFrequencyRegisterIndex);
        }

        public byte GetDriverStatusRegister()
        {
            return GetDeviceDictionaryByte(ConfigRegisterIndex);
        }

        public void SetDriverConfiguration(TriplePztDriverStatus configuration)
        {
            SetDeviceDictionaryValue(ConfigRegisterIndex, (byte)configuration);
            driverState = configuration;
        }

        /// <summary>
        /// Gets the absolute gain applied to all channels in the ramp generator.
        /// </summary>
        /// <returns>Returns the absolute gain value in DAC counts.</returns>
        [System.CLSCompliant(false)]
        public uint GetRdacGain()
        {
            return GetDeviceDictionaryUInt16(PztRdacRegisterIndex);
        }

        /// <summary>
        /// Sets the absolute gain applied to all channels in the ramp generator.
        /// </summary>
        /// <param name="gain">Gain value in DAC counts.</param>
        [System.CLSCompliant(false)]
        public void SetRdacGain(uint gain)
        {
            SetDeviceDictionaryValue(PztRdacRegisterIndex, Convert.ToUInt16(gain));
        }

        /// <summary>
        /// Gets the attenuation applied to the specified channel in the ramp buffer.
        /// </summary>
        /// <param name="channel">Piezo channel (1 based index).</param>
        /// <returns>Returns the multiplicative attenuation value in DAC counts.</returns>
        [System.CLSCompliant(false)]
        public uint GetMdacGain(byte channel)
        {
            const byte channelA = 1;
            const byte channelB = 2;
            const byte channelC = 3;

            switch (channel)
            {
                case channelA:
                    return GetDeviceDictionaryUInt16(PztMdacARegisterIndex);
                case channelB:
                    return GetDeviceDictionaryUInt16(PztMdacBRegisterIndex);
                case channelC:
                    return GetDeviceDictionaryUInt16(PztMdacCRegisterIndex);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Sets the attenuation applied to the specified channel in the ramp buffer.
        /// </summary>
        /// <param name="channel">Piezo channel (1 based index).</param>
        /// <param name="gain">Multiplicative attenuation value in DAC counts.</param>
        [System.CLSCompliant(false)]
        public void SetMdacGain(byte channel, uint gain)
        {
            const byte channelA = 1;
            const byte channelB = 2;
            const byte channelC = 3;

            switch (channel)
            {
                default:
                    break;

                case channelA:
                    SetDeviceDictionaryValue(PztMdacARegisterIndex, Convert.ToUInt16(gain));
                    break;

                case channelB:
                    SetDeviceDictionaryValue(PztMdacBRegisterIndex, Convert.ToUInt16(gain));
                    break;

                case channelC:
                    SetDeviceDictionaryValue(PztMdacCRegisterIndex, Convert.ToUInt16(gain));
                    break;
            }
        }

        /// <summary>
        /// Gets the high voltage input level
        /// </summary>
        /// <returns>Returns the high voltage input level in digital counts</returns>
        [System.CLSCompliant(false)]
        public uint GetHighVoltageInput()
        {
            return GetDeviceDictionaryUInt16(HvInputRegisterIndex);
        }

        /// <summary>
        /// Gets the ouput drive voltage on the named channel
        /// </summary>
        /// <param name="channel">PZT channel (1 based index).</param>
        /// <returns>Returns the drive voltage on the named channel in digital counts.</returns>
        [System.CLSCompliant(false)]
        public uint GetChannelVoltage(byte channel)
        {
            const byte channelA = 1;
            const byte channelB = 2;
            const byte channelC = 3;

            switch (channel)
            {
                case channelA:
                    return GetDeviceDictionaryUInt16(ChannelAVoltageIndex);
                case channelB:
                    return GetDeviceDictionaryUInt16(ChannelBVoltageIndex);
                case channelC:
                    return GetDeviceDictionaryUInt16(ChannelCVoltageIndex);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the current ramp state (fault/ready/unknown)
        /// </summary>
        public RampState RampState
        {
            get
            {
                return rampState;
            }
        }

        /// <summary>
        /// Gets the driver status bits as a TriplePztDriverStatus flags field.
        /// </summary>
        public TriplePztDriverStatus DriverState
        {
            get
            {
                return driverState;
            }
        }

        /// <summary>
        /// Gets the number of ramp structures configured in the virtual node.
        /// </summary>
        public int NumberOfRampSlots
        {
            get
            {
                return numberRampSlots; 
            }
        }

        /// <summary>
        /// Sets whether or not the sine/psin compensation is enabled.
        /// </summary>
        public bool SinPsiEnabled
        {
            get
            {
                return (0 != (DriverState & TriplePztDriverStatus.SinPsi));
            }
            set
            {
                if (value && (0 == (DriverState & TriplePztDriverStatus.SinPsi)))
                {
                    TriplePztDriverStatus newStatus = DriverState;
                    newStatus = newStatus | TriplePztDriverStatus.SinPsi;
                    SetDriverConfiguration(newStatus);
                }
                else if (false == value && (0 != (DriverState & TriplePztDriverStatus.SinPsi)))
                {
                    TriplePztDriverStatus newStatus = DriverState;
                    newStatus = newStatus ^ TriplePztDriverStatus.SinPsi;
                    SetDriverConfiguration(newStatus);
                }
            }
        }

        #endregion Public Methods

        #region Public Events

        /// <summary>
        /// EventHandler triggered when the ramp state changes.
        /// </summary>
        public event EventHandler<RampStateChangedEventArgs> RampStateChanged;

        #endregion Public Events

        #region Internal Data Members
        private class TriplePztRamp
        {
            int triggerStartFrame;
            float rate;
            ushort[] tripleGain;
            bool valid;

            public TriplePztRamp()
            {
                tripleGain = new ushort[3];
            }

            public void SetTripleGain(int channel, ushort gain)
            {
                tripleGain[channel - 1] = gain;
            }

            public ushort GetTripleGain(int channel)
            {
                return tripleGain[channel - 1];
            }

            public int TriggerStartFrame
            {
                get
                {
                    return triggerStartFrame;
                }
                set
                {
                    triggerStartFrame = value;
                }
            }

            public float RampRate
            {
                get
                {
                    return rate;
                }
                set
                {
                    rate = value;
                }
            }

            public ushort TripleGainA
            {
                set
                {
                    tripleGain[0] = value;
                }
            }

            public ushort TripleGainB
            {
                set
                {
                    tripleGain[1] = value;
                }
            }

            public ushort TripleGainC
            {
                set
                {
                    tripleGain[2] = value;
                }
            }

            public bool RampValid
            {
                get
                {
                    return valid;
                }
                set
                {
                    valid = value;
                }
            }
        }
        private const string tPztControlModeToken = "Ramp Control";
        private const string tpztRampSelectToken = "Ramp Select";
        private const string tPztRampStructureToken = "Ramp Structure ";
        private const string tPztRampStatusToken = "RampStatus";
        private const string tPztRampTriggerToken = "RampTrigger";
        private const string tPztRampSizeToken = "RampSize";
        private const string tPztRampRateToken = "RampRate";
        private const string tPztRampBufferToken = "RampBuffer";


        private const string tPztRampChannelGainADisplayName = "RampChannelGain A";
        private const string tPztRampChannelGainBDisplayName = "RampChannelGain B";
        private const string tPztRampChannelGainCDisplayName = "RampChannelGain C";

        private const string tPztVsyncFrequencyToken = "Vsync Frequency";
        private const string tPztRdacRegisterToken = "RDAC Register";
        private const string tPztMdacARegisterToken = "MDAC Register A";
        private const string tPztMdacBRegisterToken = "MDAC Register B";
        private const string tPztMdacCRegisterToken = "MDAC Register C";
        private const string tPztConfigRegister = "Config Register";

        private const string tPztHvHighLimit = "High Voltage High Limit";
        private const string tPztHvLowLimit = "High Voltage Low Limit";

        private const string tPztHvInput = "High Voltage Input";
        private const string tPztChnAVoltageInput = "Channel Voltage Input A";
        private const string tPztChnBVoltageInput = "Channel Voltage Input B";
        private const string tPztChnCVoltageInput = "Channel Voltage Input C";

        private static readonly ILog log = LogManager.GetLogger(typeof(TriplePzt));
        #endregion Internal Data Members

        #region Private Data Members

        private RampState rampState;
        private TriplePztDriverStatus driverState;

        private EventHandler<CanEmcyReceivedEventArgs> canEmcyEvent;

        // CAN node register index structures.
        private static CanIndex RampControlRegisterIndex = new CanIndex(0x2000, 0x00, true, tPztControlModeToken);
        private static CanIndex RampSelectRegisterIndex = new CanIndex(0x2001, 0x00, true, tpztRampSelectToken);
        private static CanIndex RampStructureBaseRegisterIndex = new CanIndex(0x2003, 0x00, true, tPztRampStructureToken);

        private static CanIndex RampStatusBaseRegisterIndex = new CanIndex(0x2003, 0x01, true, tPztRampStatusToken);
        private static CanIndex RampTriggerBaseRegisterIndex = new CanIndex(0x2003, 0x02, true, tPztRampTriggerToken);
        private static CanIndex RampSizeBaseRegisterIndex = new CanIndex(0x2003, 0x03, true, tPztRampSizeToken);
        private static CanIndex RampRateBaseRegisterIndex = new CanIndex(0x2003, 0x04, true, tPztRampRateToken);
        private static CanIndex RampBufferBaseRegisterIndex = new CanIndex(0x2003, 0x05, true, tPztRampBufferToken);

        private static CanIndex RampChannelGainABaseRegisterIndex = new CanIndex(0x2003, 0x06, true, tPztRampChannelGainADisplayName);
        private static CanIndex RampChannelGainBBaseRegisterIndex = new CanIndex(0x2003, 0x07, true, tPztRampChannelGainBDisplayName);
        private static CanIndex RampChannelGainCBaseRegisterIndex = new CanIndex(0x2003, 0x08, true, tPztRampChannelGainCDisplayName);

        private static CanIndex VsyncFrequencyRegisterIndex = new CanIndex(0x2007, 0x00, true, tPztVsyncFrequencyToken);
        private static CanIndex PztRdacRegisterIndex = new CanIndex(0x2009, 0x01, true, tPztRdacRegisterToken);
        private static CanIndex PztMdacARegisterIndex = new CanIndex(0x2009, 0x02, true, tPztMdacARegisterToken);
        private static CanIndex PztMdacBRegisterIndex = new CanIndex(0x2009, 0x03, true, tPztMdacBRegisterToken);
        private static CanIndex PztMdacCRegisterIndex = new CanIndex(0x2009, 0x04, true, tPztMdacCRegisterToken);
        private static CanIndex ConfigRegisterIndex = new CanIndex(0x2010, 0x00, true, tPztConfigRegister);

        private static CanIndex HvHighLimitRegisterIndex = new CanIndex(0x2101, 0x00, true, tPztHvHighLimit);
        private static CanIndex HvLowLimitRegisterIndex = new CanIndex(0x2100, 0x00, true, tPztHvLowLimit);

        private static CanIndex HvInputRegisterIndex = new CanIndex(0x6401, 0x01, true, tPztHvInput);
        private static CanIndex ChannelAVoltageIndex = new CanIndex(0x6401, 0x02, true, tPztChnAVoltageInput);
        private static CanIndex ChannelBVoltageIndex = new CanIndex(0x6401, 0x03, true, tPztChnBVoltageInput);
        private static CanIndex ChannelCVoltageIndex = new CanIndex(0x6401, 0x04, true, tPztChnCVoltageInput);

        private const int RAMP_CTRL_REGISTER_ABORT_BIT = 7;
        private const int MaxRampSlots = 16;    // how many ramp structures supported by virtual node
        private const int DefaultMaxGain = 16383;

        const ushort ResetSelectedRampMajorRevision = 6;
        const ushort ResetSelectedRampMinorRevisionStart = 15;
        const ushort ResetSelectedRampMinorRevisionEnd = 16;
        const uint SmallApertureProductCode = 645012102;  //HQP301-6128-XL Small Aperture

        TriplePztRamp[] ramps;
        int selectedRamp;
        int numberRampSlots;
        #endregion Private Data Members
    }
}
