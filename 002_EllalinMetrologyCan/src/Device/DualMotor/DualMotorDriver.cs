/*
 * Drives a two-motor CAN node by tying its object-dictionary entries to cached values, change
 * events and direct read and write calls. Initialization builds a PDO data processor for each
 * recognised entry of the enabled transmit PDOs. It then reads from the device every tracked value
 * that no transmit PDO carries, requests all transmit PDOs, waits up to 60000 ms, and only then
 * marks the hardware available. Each received or read value passes through an On...Changed handler
 * that updates a private cache and raises an event only when the value differs. Getters return
 * those caches, reading the device first when a per-value PDO-mapped flag is false. Setters and
 * the keypress lock methods write dictionary entries directly.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Instrument.Interfaces.Server;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Cnsa;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Can.Impl;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
    /// <summary>
    /// Every cached value lives in the private fields near the end of the class. Each starts at its
    /// type's default and is filled by MakeDeviceStateCurrent, by the PDO handlers, or by getters
    /// whose value is not PDO-mapped.
    /// </summary>
    [ActivationFactory("DualMotorDriver", false)]
    public class DualMotorDriver : DS301.CanNode
    {
        #region ImplClass Constructors
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="dev">the device associated with this node</param>
        [CLSCompliant(false)]
        public DualMotorDriver(IDS301Device dev)
            : base(dev)
        {
        }

        #endregion

        #region Device Management
        /// <summary>
        /// The order of these steps matters. The PDO processors must exist before
        /// MakeDeviceStateCurrent requests the transmit PDOs and waits for them to be processed.
        /// The hardware is reported Available only after that wait succeeds.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            InitializeTransmitPdoProcessing();
            MakeDeviceStateCurrent();
            // Reached only when MakeDeviceStateCurrent returns normally; on its 60000 ms timeout
            // it throws, and the state is never set to Available.
            SetHardwareDeviceState(HardwareDeviceState.Available);
        }

        /// <summary>
        /// Initialize the list of PdoDataProcessors to manage received PDOs.
        /// </summary>
        protected virtual void InitializeTransmitPdoProcessing()
        {
            // Clearing first makes the method repeatable: a second call rebuilds the list from the
            // current PDO maps instead of appending to the old one.
            InnerTransmitPdoDataProcessors.Clear();
            PdoDataProcessor pdoDataProcessor;
            
            // Only enabled transmit PDO maps are scanned. A disabled map, or a mapped object that
            // matches none of the indexes below, gets no processor, so its data never reaches a
            // handler in this class.
            foreach (PdoMap pdo in Dictionary.TransmitPdoMaps)
            {
                pdoDataProcessor = null;
                if (pdo.IsEnabled)
                {
                    PdoVarObjectCollection varObjectCollection = pdo.PdoVarObjects;
                    // Each mapped object is tested against the known indexes in turn, and the
                    // first match picks the handler. All the indexes tested here are distinct, so
                    // at most one branch applies to any object.
                    foreach (PdoVarObject pdoVarObject in varObjectCollection)
                    {
                        if (CanIndexMotor1StatusWord.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveMotor1StatusWord);
                        }
                        else if (CanIndexMotor1ControlWord.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveMotor1ControlWord);
                        }
                        else if (CanIndexMotor1ActualVelocity.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveMotor1ActualVelocity);
                        }
                        else if (CanIndexMotor1TorqueModePosition.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveMotor1TorqueModePosition);
                        }
                        else if (CanIndexMotor2StatusWord.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveMotor2StatusWord);
                        }
                        else if (CanIndexMotor2ControlWord.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveMotor2ControlWord);
                        }
                        else if (CanIndexMotor1ModesOfOperation.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveMotor1ModesOfOperation);
                        }
                        else if (CanIndexMotor2ModesOfOperation.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveMotor2ModesOfOperation);
                        }
                        else if (CanIndexMotor2TorqueModePosition.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveMotor2TorqueModePosition);
                        }
                        else if (CanIndexKeypressModeRegister.MatchesIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex))
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveKeypressRegister);
                        }
                        else if (CanIndexDigitalInput8.Index == pdoVarObject.MappedObject.Index)
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveDigitalInput8);
                        }

                        // The Contains test, judged by PdoDataProcessor's own equality, stops a
                        // processor the list already holds from being added a second time.
                        if (pdoDataProcessor != null
                            && !InnerTransmitPdoDataProcessors.Contains(pdoDataProcessor))
                        {
                            InnerTransmitPdoDataProcessors.Add(pdoDataProcessor);
                        }

                        pdoDataProcessor = null;
                    }
                }
            }
        }

        /// <summary>
        /// Hands each listed dictionary entry to the base class's VerifyCommunicationVarObject, one
        /// call per entry: motor 1 entries first, then motor 2, then sync frequency and the
        /// keypress register.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            VerifyCommunicationVarObject(CanIndexMotor1ControlWord);
            VerifyCommunicationVarObject(CanIndexMotor1StatusWord);
            VerifyCommunicationVarObject(CanIndexMotor1ModesOfOperation);
            VerifyCommunicationVarObject(CanIndexMotor1TargetVelocity);
            VerifyCommunicationVarObject(CanIndexMotor1SyncRatio);
            VerifyCommunicationVarObject(CanIndexMotor1ActualVelocity);
            VerifyCommunicationVarObject(CanIndexMotor1Current);
            VerifyCommunicationVarObject(CanIndexMotor1MaxCurrent);
            VerifyCommunicationVarObject(CanIndexMotor1EncoderPosition);
            VerifyCommunicationVarObject(CanIndexMotor2ControlWord);
            VerifyCommunicationVarObject(CanIndexMotor2StatusWord);
            VerifyCommunicationVarObject(CanIndexMotor2ModesOfOperation);
            VerifyCommunicationVarObject(CanIndexMotor2LlcTargetPercent);
            VerifyCommunicationVarObject(CanIndexMotor2LlcTravel);
            VerifyCommunicationVarObject(CanIndexMotor2LlcHomeOffset);
            VerifyCommunicationVarObject(CanIndexMotor2TargetPosition);
            VerifyCommunicationVarObject(CanIndexMotor2ActualPosition);
            VerifyCommunicationVarObject(CanIndexMotor2Current);
            VerifyCommunicationVarObject(CanIndexMotor2MaxCurrent);
            VerifyCommunicationVarObject(CanIndexMotor2TorqueModePosition);
            VerifyCommunicationVarObject(CanIndexMotor2EncoderPosition);
            VerifyCommunicationVarObject(CanIndexSyncFrequency);
            VerifyCommunicationVarObject(CanIndexKeypressModeRegister);
        }

        #endregion

        #region Initialization and State Predicate Functions

        /// <summary>
        /// Runs the same pattern for each tracked value. It first assumes the value arrives by
        /// transmit PDO; if the dictionary says it is not mapped, it reads the value once from the
        /// device, passes it through its change handler, and clears the flag so the property getter
        /// reads the device on demand. It then asks the device for every transmit PDO and blocks
        /// until all processors have data.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            // This guard, repeated in every trace block, keeps the message from being built when
            // trace logging is off.
            if (Log.IsTraceEnabled)
            {
                Log.Trace("ID: " + NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            // Motor1 StatusWord
            motor1StatusWordPdoMapped = true;
            // Setting the flag true before the check decides how the getter behaves. If the entry
            // is PDO-mapped the flag stays true and Motor1StatusWord returns the cache; otherwise
            // the flag is set false below and every get reads the device.
            UInt16 index = CanIndexMotor1StatusWord.Index;
            byte subIndex = CanIndexMotor1StatusWord.SubIndex;
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, index, subIndex))
            {
                // The freshly read word goes through OnMotor1StatusWordChanged, so subscribers
                // receive Motor1StatusWordChanged here when it differs from the cached word.
                OnMotor1StatusWordChanged(new Motor1StatusWordChangedEventArgs(GetMotor1StatusWordFromDevice()));
                motor1StatusWordPdoMapped = false;
            }

            // Motor1 ControlWord
            motor1ControlWordPdoMapped = true;
            index = CanIndexMotor1ControlWord.Index;
            subIndex = CanIndexMotor1ControlWord.SubIndex;
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, index, subIndex))
            {
                OnMotor1ControlWordChanged(new Motor1ControlWordChangedEventArgs(GetMotor1ControlWordFromDevice()));
                motor1ControlWordPdoMapped = false;
            }

            // Motor1 ModesOfOperation
            index = CanIndexMotor1ModesOfOperation.Index;
            subIndex = CanIndexMotor1ModesOfOperation.SubIndex;
            // Modes of operation and actual velocity have no mapped flag. When they are not
            // PDO-mapped, this is the only place they are read from the device, and their getters
            // return whatever this call last stored.
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, index, subIndex))
            {
                OnMotor1ModeOfOperationChanged(new Motor1ModeOfOperationChangedEventArgs(GetMotor1ModeOfOperationFromDevice()));
            }

            // Motor1 Actual Velocity
            index = CanIndexMotor1ActualVelocity.Index;
            subIndex = CanIndexMotor1ActualVelocity.SubIndex;
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, index, subIndex))
            {
                OnMotor1ActualVelocityChanged(new DoubleValueEventArgs(GetMotor1ActualVelocityFromDevice()));
            }

            // Motor1 Torque Mode Position
            index = CanIndexMotor1TorqueModePosition.Index;
            subIndex = CanIndexMotor1TorqueModePosition.SubIndex;
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, index, subIndex))
            {
                // The device read returns a single byte, so the cached motor 1 torque mode
                // position is 0 to 255 whichever path fills it.
                OnMotor1TorqueModePositionChanged(new Int32ValueEventArgs(GetMotor1TorqueModePositionFromDevice()));
                motor1TorqueModePositionPdoMapped = false;
            }

            // Motor2 StatusWord
            motor2StatusWordPdoMapped = true;
            index = CanIndexMotor2StatusWord.Index;
            subIndex = CanIndexMotor2StatusWord.SubIndex;
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, index, subIndex))
            {
                // Motor 2 repeats the motor 1 sequence: flag set true, mapping checked, and an
                // unmapped value read once and passed through its change handler.
                OnMotor2StatusWordChanged(new Motor2StatusWordChangedEventArgs(GetMotor2StatusWordFromDevice()));
                motor2StatusWordPdoMapped = false;
            }

            // Motor2 ControlWord
            motor2ControlWordPdoMapped = true;
            index = CanIndexMotor2ControlWord.Index;
            subIndex = CanIndexMotor2ControlWord.SubIndex;
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, index, subIndex))
            {
                OnMotor2ControlWordChanged(new Motor2ControlWordChangedEventArgs(GetMotor2ControlWordFromDevice()));
                motor2ControlWordPdoMapped = false;
            }

            // Motor2 ModesOfOperation
            index = CanIndexMotor2ModesOfOperation.Index;
            subIndex = CanIndexMotor2ModesOfOperation.SubIndex;
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, index, subIndex))
            {
                OnMotor2ModeOfOperationChanged(new Motor2ModeOfOperationChangedEventArgs(GetMotor2ModeOfOperationFromDevice()));
            }

            // Motor2 Torque Mode Position
            index = CanIndexMotor2TorqueModePosition.Index;
            subIndex = CanIndexMotor2TorqueModePosition.SubIndex;
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, index, subIndex))
            {
                // As with motor 1, the byte-sized read keeps the motor 2 torque mode position
                // within 0 to 255.
                OnMotor2TorqueModePositionChanged(new Int32ValueEventArgs(GetMotor2TorqueModePositionFromDevice()));
                motor2TorqueModePositionPdoMapped = false;
            }

            // Digital Input8 (1)
            digitalInput8_1PdoMapped = true;
            // CanIndexDigitalInput8.SubIndex is 0, so this test targets subindex 1 of 0x6000 and
            // the next one targets subindex 2. These are the same entries that DigitalInputRead8
            // reads for channels 1 and 2.
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexDigitalInput8.Index, (byte)(CanIndexDigitalInput8.SubIndex + 1)))
            {
                OnDigitalInput8Changed(new DigitalInput8ChangedEventArgs(1, DigitalInputRead8(1)));
                digitalInput8_1PdoMapped = false;
            }

            // Digital Input8 (2)
            digitalInput8_2PdoMapped = true;
            // Channel 2 repeats the channel 1 test one subindex higher.
            if (!Dictionary.IsPdoMapped(PdoType.Transmission, CanIndexDigitalInput8.Index, (byte)(CanIndexDigitalInput8.SubIndex + 2)))
            {
                OnDigitalInput8Changed(new DigitalInput8ChangedEventArgs(2, DigitalInputRead8(2)));
                digitalInput8_2PdoMapped = false;
            }

            //
            // Hardware Keypress
            //
            KeypressMode sample = GetKeypressMode();
            // The lock flags are derived rather than stored on the device: a motor counts as
            // locked when its enabled bit in the freshly read keypress register is clear. This
            // read does not update _keypressRegister, which changes only through the keypress PDO
            // handler.
            isMotor1KeypressLocked = !sample.IsMotor1Enabled;
            isMotor2KeypressLocked = !sample.IsMotor2Enabled;
            // send request to the device to send current register values
            ClearAllDataProcessorSignals();
            RequestAllTransmitPDOs();
            // Blocks the calling thread for up to 60000 ms. When called from
            // InitializeImplementation, a false result escapes as ApplicationException and
            // initialization stops.
            bool all = this.WaitAllPdoDataProcessed(60000); // wait up to 1 minute (60000 ms)
            if (!all)
            {
                // timeout occurred
                throw new ApplicationException("DualMotorDriver unable to update status.");
            }
        }
        #endregion

        #region Register PDO Events
        /// <summary>
        /// Registers only transmit PDOs; the processors built in InitializeTransmitPdoProcessing
        /// pick the handler for each mapped entry of those PDOs.
        /// </summary>
        protected override void RegisterPdoEvents()
        {
            // register for transmit messages
            RegisterTrasmitPdos();
        }

        private void RegisterTrasmitPdos()
        {
            foreach (PdoMap pdo in Dictionary.TransmitPdoMaps)
            {
                if (pdo.IsEnabled)
                {
                    // Each enabled map is registered by its CobId. This is the same set of maps
                    // that InitializeTransmitPdoProcessing scans, so a disabled map is neither
                    // registered nor given processors.
                    RegisterPdoWithDataProcessorFramework(new Pdo(pdo.CobId, 0));
                }
            }
        }
        #endregion

        #region Receive PDO Events
        /// <summary>
        /// Only the first extracted byte becomes the register. A null extraction leaves the cache
        /// and the subscribers untouched.
        /// </summary>
        private void OnReceiveKeypressRegister(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnKeypressRegisterChanged(new KeypressModeChangedEventArgs(new KeypressMode(data[0])));
            }
        }

        /// <summary>
        /// Sole writer of _keypressRegister. The event fires only when the new register differs
        /// from the cached one, so repeated identical PDOs raise nothing. Because the method is
        /// virtual, an override that skips the cache update would leave KeypressModeRegister stale.
        /// </summary>
        protected virtual void OnKeypressRegisterChanged(KeypressModeChangedEventArgs e)
        {
            if (_keypressRegister != e.KeypressWord)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnKeypressRegisterChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _keypressRegister.Register.ToString("X")
                        , e.KeypressWord.Register.ToString("X"));
                    Log.Trace(message);
                }
                _keypressRegister = e.KeypressWord;
                // The cache is written before Fire is called, so KeypressModeRegister already
                // holds the new register when handlers are dispatched.
                EventDispatcher.Fire(KeypressModeRegisterChanged, this, e);
            }
        }

        /// <summary>
        /// Builds the status word from byte 0 of the extracted data only; any further mapped bytes
        /// are ignored.
        /// </summary>
        private void OnReceiveMotor1StatusWord(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnMotor1StatusWordChanged(new Motor1StatusWordChangedEventArgs(data[0]));
            }
        }

        /// <summary>
        /// Change filter shared by the PDO handler, MakeDeviceStateCurrent and the Motor1StatusWord
        /// getter. Equal words are dropped, so an unmapped getter that is polled repeatedly raises
        /// the event only when the device value actually changes.
        /// </summary>
        protected virtual void OnMotor1StatusWordChanged(Motor1StatusWordChangedEventArgs e)
        {
            if (_motor1Statusword != e.StatusWord)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnMotor1StatusWordChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _motor1Statusword.StatusWord.ToString("X")
                        , e.StatusWord.StatusWord.ToString("X"));
                    Log.Trace(message);
                }
                _motor1Statusword = e.StatusWord;
                EventDispatcher.Fire(Motor1StatusWordChanged, this, e);
            }
        }

        /// <summary>
        /// Same single-byte extraction as the status word; a null extraction is ignored.
        /// </summary>
        private void OnReceiveMotor1ControlWord(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnMotor1ControlWordChanged(new Motor1ControlWordChangedEventArgs(data[0]));
            }
        }

        /// <summary>
        /// Same compare, trace, cache and fire order as the status word handler.
        /// SetMotor1ControlWord does not pass through here, so a write shows up in the cache only
        /// when the device reports it back.
        /// </summary>
        protected virtual void OnMotor1ControlWordChanged(Motor1ControlWordChangedEventArgs e)
        {
            if (_motor1Controlword != e.ControlWord)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnMotor1ControlWordChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _motor1Controlword.ControlWord.ToString("X")
                        , e.ControlWord.ControlWord.ToString("X"));
                    Log.Trace(message);
                }
                _motor1Controlword = e.ControlWord;
                EventDispatcher.Fire(Motor1ControlWordChanged, this, e);
            }
        }

        /// <summary>
        /// The raw byte is cast straight to the enum without a range check, so a byte that names no
        /// defined member still becomes the cached mode.
        /// </summary>
        private void OnReceiveMotor1ModesOfOperation(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                Motor1ModesOfOperation mode = (Motor1ModesOfOperation)data[0];
                OnMotor1ModeOfOperationChanged(new Motor1ModeOfOperationChangedEventArgs(mode));
            }
        }

        /// <summary>
        /// The Motor1ModeOfOperation getter never reads the device, so its value depends entirely
        /// on this handler being reached from a PDO or from MakeDeviceStateCurrent.
        /// </summary>
        protected virtual void OnMotor1ModeOfOperationChanged(Motor1ModeOfOperationChangedEventArgs e)
        {
            if (_motor1ModeOfOperation != e.Mode)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnMotor1ModeOfOperationChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _motor1ModeOfOperation
                        , e.Mode);
                    Log.Trace(message);
                }
                _motor1ModeOfOperation = e.Mode;
                EventDispatcher.Fire(Motor1ModeOfOperationChanged, this, e);
            }
        }

        /// <summary>
        /// Traces every arrival before extraction, so the trace shows PDO traffic even when the
        /// velocity is unchanged and no event follows.
        /// </summary>
        private void OnReceiveMotor1ActualVelocity(object sender, DataProcessorEventArgs e)
        {
            if (Log.IsTraceEnabled)
            {
                string message = String.Format("ID:{0} OnReceiveMotor1ActualVelocity"
                        , NodeId.ToString("X"));
                    Log.Trace(message);
            }
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                // BitConverter.ToSingle reads bytes 0 to 3 in the host's byte order and needs at
                // least four bytes of data. The resulting float is passed on through
                // DoubleValueEventArgs.
                OnMotor1ActualVelocityChanged(new DoubleValueEventArgs(BitConverter.ToSingle(data, 0)));
            }
        }

        /// <summary>
        /// The comparison is exact, so any change in the value, however small, raises
        /// Motor1ActualVelocityChanged. Subscribers receive the original event args, while the
        /// cache keeps Convert.ToSingle of the value.
        /// </summary>
        protected virtual void OnMotor1ActualVelocityChanged(DoubleValueEventArgs e)
        {
            if (_motor1ActualVelocity != e.Value)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnMotor1ActualVelocityChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _motor1ActualVelocity
                        , e.Value);
                    Log.Trace(message);
                }
                _motor1ActualVelocity = Convert.ToSingle(e.Value);
                EventDispatcher.Fire(Motor1ActualVelocityChanged, this, e);
            }
        }

        /// <summary>
        /// Only byte 0 is used, so the position here is 0 to 255. This matches the byte read in
        /// GetMotor1TorqueModePositionFromDevice.
        /// </summary>
        private void OnReceiveMotor1TorqueModePosition(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnMotor1TorqueModePositionChanged(new Int32ValueEventArgs(data[0]));
            }
        }

        /// <summary>
        /// Reached from the PDO handler, from MakeDeviceStateCurrent, and from the
        /// Motor1TorqueModePosition getter whenever its flag is false; an unchanged value raises no
        /// event on any of these paths.
        /// </summary>
        protected virtual void OnMotor1TorqueModePositionChanged(Int32ValueEventArgs e)
        {
            if (_motor1TorqueModePosition != e.Value)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnMotor1TorqueModePositionChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _motor1TorqueModePosition
                        , e.Value);
                    Log.Trace(message);
                }
                _motor1TorqueModePosition = e.Value;
                EventDispatcher.Fire(Motor1TorqueModePositionChanged, this, e);
            }
        }

        /// <summary>
        /// Motor 2 status word: byte 0 only, with a null extraction ignored, as for motor 1.
        /// </summary>
        private void OnReceiveMotor2StatusWord(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnMotor2StatusWordChanged(new Motor2StatusWordChangedEventArgs(data[0]));
            }
        }

        /// <summary>
        /// Same filter as the motor 1 status word handler, fed by the PDO handler,
        /// MakeDeviceStateCurrent and the Motor2StatusWord getter.
        /// </summary>
        protected virtual void OnMotor2StatusWordChanged(Motor2StatusWordChangedEventArgs e)
        {
            if (_motor2Statusword != e.StatusWord)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnMotor2StatusWordChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _motor2Statusword.StatusWord.ToString("X")
                        , e.StatusWord.StatusWord.ToString("X"));
                    Log.Trace(message);
                }
                _motor2Statusword = e.StatusWord;
                EventDispatcher.Fire(Motor2StatusWordChanged, this, e);
            }
        }

        /// <summary>
        /// Motor 2 control word is taken from byte 0 of the extracted data.
        /// </summary>
        private void OnReceiveMotor2ControlWord(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnMotor2ControlWordChanged(new Motor2ControlWordChangedEventArgs(data[0]));
            }
        }

        /// <summary>
        /// Updates _motor2Controlword only on change. SetMotor2ControlWord writes the device
        /// without touching this cache.
        /// </summary>
        protected virtual void OnMotor2ControlWordChanged(Motor2ControlWordChangedEventArgs e)
        {
            if (_motor2Controlword != e.ControlWord)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnMotor2ControlWordChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _motor2Controlword.ControlWord.ToString("X")
                        , e.ControlWord.ControlWord.ToString("X"));
                    Log.Trace(message);
                }
                _motor2Controlword = e.ControlWord;
                EventDispatcher.Fire(Motor2ControlWordChanged, this, e);
            }
        }

        /// <summary>
        /// As for motor 1, the byte is cast to the enum without a range check.
        /// </summary>
        private void OnReceiveMotor2ModesOfOperation(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                Motor2ModesOfOperation mode = (Motor2ModesOfOperation)data[0];
                OnMotor2ModeOfOperationChanged(new Motor2ModeOfOperationChangedEventArgs(mode));
            }
        }

        /// <summary>
        /// Unlike the motor 1 handler, this method is not virtual, so derived classes cannot
        /// override it.
        /// </summary>
        protected void OnMotor2ModeOfOperationChanged(Motor2ModeOfOperationChangedEventArgs e)
        {
            if (_motor2ModeOfOperation != e.Mode)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnMotor2ModeOfOperationChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _motor2ModeOfOperation
                        , e.Mode);
                    Log.Trace(message);
                }
                _motor2ModeOfOperation = e.Mode;
                EventDispatcher.Fire(Motor2ModeOfOperationChanged, this, e);
            }
        }

        /// <summary>
        /// Byte 0 only, so the motor 2 torque mode position is 0 to 255.
        /// </summary>
        private void OnReceiveMotor2TorqueModePosition(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnMotor2TorqueModePositionChanged(new Int32ValueEventArgs(data[0]));
            }
        }

        /// <summary>
        /// Same compare, trace, cache and fire sequence as the motor 1 torque mode handler.
        /// </summary>
        protected virtual void OnMotor2TorqueModePositionChanged(Int32ValueEventArgs e)
        {
            if (_motor2TorqueModePosition != e.Value)
            {
                if (Log.IsTraceEnabled)
                {
                    string message = String.Format("ID:{0} OnMotor2TorqueModePositionChanged - current: {1}, new: {2}"
                        , NodeId.ToString("X")
                        , _motor2TorqueModePosition
                        , e.Value);
                    Log.Trace(message);
                }
                _motor2TorqueModePosition = e.Value;
                EventDispatcher.Fire(Motor2TorqueModePositionChanged, this, e);
            }
        }

        /// <summary>
        /// The channel comes from the mapped object's subindex; for example, subindex 1 becomes
        /// channel 1. Entries at any other subindex still reach OnDigitalInput8Changed but are
        /// dropped there.
        /// </summary>
        private void OnReceiveDigitalInput8(object sender, DataProcessorEventArgs e)
        {
            if (Log.IsTraceEnabled)
            {
                string message = String.Format("ID:{0} OnReceiveDigitalInput8"
                    , NodeId.ToString("X"));
                Log.Trace(message);
            }

            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnDigitalInput8Changed(new DigitalInput8ChangedEventArgs(e.Object.MappedObject.SubIndex, data[0]));
            }
        }

        /// <summary>
        /// Keeps one cached byte per channel and ignores channels other than 1 and 2. The event is
        /// raised directly through the delegate rather than through EventDispatcher, and only when
        /// that channel's byte changes. Both channels share DigitalInput8Changed, so subscribers
        /// must read e.Channel.
        /// </summary>
        protected void OnDigitalInput8Changed(DigitalInput8ChangedEventArgs e)
        {
            if (e.Channel == 1)
            {
                if (_digitalInput8_1 != e.Input)
                {
                    _digitalInput8_1 = e.Input;
                    if (DigitalInput8Changed != null)
                    {
                        DigitalInput8Changed(this, e);
                    }
                }
            }
            else if (e.Channel == 2)
            {
                if (_digitalInput8_2 != e.Input)
                {
                    _digitalInput8_2 = e.Input;
                    if (DigitalInput8Changed != null)
                    {
                        DigitalInput8Changed(this, e);
                    }
                }
            }
        }

        #endregion

        #region Register CAN Emergency Events
        /// <summary>
        /// The override body is empty and does not call the base implementation, so no
        /// emergency-message handlers are registered for this node.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {
        }

        #endregion

        #region Device Access Functions
        /// <summary>
        /// Get motor1 StatusWord
        /// </summary>
        protected Motor1StatusWord GetMotor1StatusWordFromDevice()
        {
            // GetDeviceDictionaryByte reads one byte, so the status word is built from a value
            // between 0 and 255.
            var data = GetDeviceDictionaryByte(CanIndexMotor1StatusWord);
            return new Motor1StatusWord(data);
        }

        /// <summary>
        /// Gets motor1 controlword
        /// </summary>
        /// <returns></returns>
        protected Motor1ControlWord GetMotor1ControlWordFromDevice()
        {
            // Fresh device read, used by MakeDeviceStateCurrent and by the Motor1ControlWord
            // getter when the control word is not PDO-mapped.
            var data = GetDeviceDictionaryByte(CanIndexMotor1ControlWord);
            return new Motor1ControlWord(data);
        }

        /// <summary>
        /// Sets motor1 controlword
        /// </summary>
        protected void SetMotor1ControlWord(Motor1ControlWord controlWord)
        {
            // The value traced as "current" is the cached word last seen by the change handler,
            // not a fresh device read.
            if (Log.IsTraceEnabled)
            {
                string message = String.Format("ID: {0} SetMotor1ControlWord current: {1} new: {2}"
                    , NodeId.ToString("X")
                    , _motor1Controlword.ControlWord.ToString("X")
                    , controlWord.ControlWord.ToString("X"));
                Log.Trace(message);
            }
            // Convert.ToByte throws OverflowException rather than truncating when the word is
            // outside 0 to 255. The write leaves _motor1Controlword unchanged.
            byte b = Convert.ToByte(controlWord.ControlWord);
            SetDeviceDictionaryValue(CanIndexMotor1ControlWord, b);
        }

        /// <summary>
        /// Get motor1 ControlWord modes of operation
        /// </summary>
        protected Motor1ModesOfOperation GetMotor1ModeOfOperationFromDevice()
        {
            var data = GetDeviceDictionaryByte(CanIndexMotor1ModesOfOperation);
            // Cast without a range check, as in OnReceiveMotor1ModesOfOperation.
            return (Motor1ModesOfOperation)data;
        }

        /// <summary>
        /// Set motor1 Controlword modes of operation
        /// </summary>
        /// <param name="mode"></param>
        public void SetMotor1ModeOfOperation(Motor1ModesOfOperation mode)
        {
            // Convert.ToByte converts the enum's numeric value and throws OverflowException for
            // values outside a byte. The cached mode changes only when the device reports the new
            // mode back.
            byte data = Convert.ToByte(mode);
            SetDeviceDictionaryValue(CanIndexMotor1ModesOfOperation, data);
        }

        /// <summary>
        /// Set motor1 target velocity
        /// </summary>
        /// <param name="velocity"></param>
        public void SetMotor1TargetVelocity(float velocity)
        {
            // Written as a float. GetMotor1TargetVelocity reads the same entry back, and no cache
            // is kept for target velocity.
            SetDeviceDictionaryValue(CanIndexMotor1TargetVelocity, velocity);
        }

        /// <summary>
        /// Get motor1 target velocity
        /// </summary>
        public float GetMotor1TargetVelocity()
        {
            return GetDeviceDictionarySingle(CanIndexMotor1TargetVelocity);
        }

        /// <summary>
        /// Gets motor1 actual velocity
        /// </summary>
        private float GetMotor1ActualVelocityFromDevice()
        {
            // Called only by MakeDeviceStateCurrent when actual velocity is not PDO-mapped; the
            // Motor1ActualVelocity getter never calls it.
            return GetDeviceDictionarySingle(CanIndexMotor1ActualVelocity);
        }

        /// <summary>
        /// Get motor1 encoder position
        /// </summary>
        public int GetMotor1EncoderPosition()
        {
            // Read fresh on each call; encoder position is neither cached nor handled by a PDO
            // processor in this class.
            return GetDeviceDictionaryInt32(CanIndexMotor1EncoderPosition);
        }

        /// <summary>
        /// Gets motor1 current
        /// </summary>
        protected int GetMotor1Current()
        {
            // Reads return 0 to 65535, but SetMotor1Current accepts only -32768 to 32767. For
            // example, a value of 40000 can be read here but passing it back to the setter throws
            // OverflowException.
            return GetDeviceDictionaryUInt16(CanIndexMotor1Current);
        }

        /// <summary>
        /// Sets motor1 current
        /// </summary>
        protected void SetMotor1Current(int current)
        {
            // Convert.ToInt16 throws OverflowException for a current outside -32768 to 32767.
            SetDeviceDictionaryValue(CanIndexMotor1Current, Convert.ToInt16(current));
        }

        /// <summary>
        /// Gets motor1 maximum current
        /// </summary>
        protected int GetMotor1MaximumCurrent()
        {
            // Read as an unsigned 16-bit value and widened to int. There is no setter for the
            // maximum current in this class.
            return GetDeviceDictionaryUInt16(CanIndexMotor1MaxCurrent);
        }

        /// <summary>
        /// Get motor1 torque mode position
        /// </summary>
        protected int GetMotor1TorqueModePositionFromDevice()
        {
            // The byte read is widened to int, so the result is 0 to 255.
            return GetDeviceDictionaryByte(CanIndexMotor1TorqueModePosition);
        }

        /// <summary>
        /// Locks out motor1 keypress
        /// </summary>
        public void LockMotor1()
        {
            // Forwards to the private overload, which does nothing when isMotor1KeypressLocked
            // already matches the request.
            LockMotor1(true);
        }

        /// <summary>
        /// Unlocks motor1 keypress
        /// </summary>
        public void UnlockMotor1()
        {
            LockMotor1(false);
        }

        /// <summary>
        /// Locks or unlocks motor1 keypress
        /// </summary>
        private void LockMotor1(bool locked)
        {
            // The comparison uses the local flag, not the device. If the register changed on the
            // device after MakeDeviceStateCurrent, a request that matches the stale flag sends
            // nothing.
            if (isMotor1KeypressLocked == locked)
            {
                return;
            }

            // The flag changes first. The register is then read fresh, so bits other than the one
            // SetMotor1Enabled sets come from the device rather than from _keypressRegister, which
            // is neither used nor updated here. Locking passes enabled as false, and unlocking
            // passes true.
            isMotor1KeypressLocked = locked;
            // get current device register
            KeypressMode keypressRead = GetKeypressMode();
            // update register with new bits
            int keypressBitsUpdated = KeypressMode.SetMotor1Enabled(keypressRead.Register, !isMotor1KeypressLocked);
            // write updated register
            SetKeypressMode(new KeypressMode(keypressBitsUpdated));
        }

        /// <summary>
        /// Get motor2 statusword
        /// </summary>
        protected Motor2StatusWord GetMotor2StatusWordFromDevice()
        {
            // One-byte read, as for motor 1.
            var data = GetDeviceDictionaryByte(CanIndexMotor2StatusWord);
            return new Motor2StatusWord(data);
        }

        /// <summary>
        /// Get motor2 controlword
        /// </summary>
        protected Motor2ControlWord GetMotor2ControlWordFromDevice()
        {
            // Fresh device read, used by MakeDeviceStateCurrent and by the Motor2ControlWord
            // getter when the control word is unmapped.
            var data = GetDeviceDictionaryByte(CanIndexMotor2ControlWord);
            return new Motor2ControlWord(data);
        }

        /// <summary>
        /// Set motor2 controlword
        /// </summary>
        protected void SetMotor2ControlWord(Motor2ControlWord controlWord)
        {
            if (Log.IsTraceEnabled)
            {
                string message = String.Format("ID: {0} SetMotor2ControlWord current: {1} new: {2}"
                    , NodeId.ToString("X")
                    , _motor2Controlword.ControlWord.ToString("X")
                    , controlWord.ControlWord.ToString("X"));
                Log.Trace(message);
            }
            // Convert.ToByte throws OverflowException outside 0 to 255, and the write does not
            // update _motor2Controlword.
            byte b = Convert.ToByte(controlWord.ControlWord);
            SetDeviceDictionaryValue(CanIndexMotor2ControlWord, b);
        }

        /// <summary>
        /// Get motor2 ControlWord modes of operation
        /// </summary>
        public Motor2ModesOfOperation GetMotor2ModeOfOperationFromDevice()
        {
            // Public, whereas the motor 1 counterpart is protected. The cast performs no range
            // check.
            var data = GetDeviceDictionaryByte(CanIndexMotor2ModesOfOperation);
            return (Motor2ModesOfOperation)data;
        }

        /// <summary>
        /// Set motor2 Controlword modes of operation
        /// </summary>
        /// <param name="mode"></param>
        public void SetMotor2ModeOfOperation(Motor2ModesOfOperation mode)
        {
            // Enum converted through Convert.ToByte, with OverflowException for values outside a
            // byte. No cache is updated.
            byte data = Convert.ToByte(mode);
            SetDeviceDictionaryValue(CanIndexMotor2ModesOfOperation, data);
        }

        /// <summary>
        /// Get motor2 current
        /// </summary>
        protected int GetMotor2Current()
        {
            // Unsigned 16-bit read, so 0 to 65535.
            return GetDeviceDictionaryUInt16(CanIndexMotor2Current);
        }

        /// <summary>
        /// Set motor2 current
        /// </summary>
        protected void SetMotor2Current(int current)
        {
            // Accepts only -32768 to 32767; anything else makes Convert.ToInt16 throw
            // OverflowException.
            SetDeviceDictionaryValue(CanIndexMotor2Current, Convert.ToInt16(current));
        }

        /// <summary>
        /// Get motor2 maximum current
        /// </summary>
        protected int GetMotor2MaximumCurrent()
        {
            // Unsigned 16-bit read widened to int; there is no matching setter.
            return GetDeviceDictionaryUInt16(CanIndexMotor2MaxCurrent);
        }

        /// <summary>
        /// Get motor2 encoder position
        /// </summary>
        public int GetMotor2EncoderPosition()
        {
            // Read fresh on each call, with no cache.
            return GetDeviceDictionaryInt32(CanIndexMotor2EncoderPosition);
        }

        /// <summary>
        /// Get motor2 torque mode position
        /// </summary>
        protected int GetMotor2TorqueModePositionFromDevice()
        {
            // One-byte read widened to int, so 0 to 255.
            return GetDeviceDictionaryByte(CanIndexMotor2TorqueModePosition);
        }

        /// <summary>
        /// Locks out motor2 keypress
        /// </summary>
        public void LockMotor2()
        {
            // Forwards to the private overload with the same early-return rule as motor 1.
            LockMotor2(true);
        }

        /// <summary>
        /// Unlocks motor2 keypress
        /// </summary>
        public void UnlockMotor2()
        {
            LockMotor2(false);
        }

        /// <summary>
        /// Locks or unlocks motor2 keypress
        /// </summary>
        private void LockMotor2(bool locked)
        {
            // Compares against the local flag rather than the device, exactly like LockMotor1.
            if (isMotor2KeypressLocked == locked)
            {
                return;
            }

            // Same read-modify-write as motor 1, but through SetMotor2Enabled. The local flag
            // changes before the device is touched.
            isMotor2KeypressLocked = locked;
            // get current device register
            KeypressMode keypressRead = GetKeypressMode();
            // update register with new bits
            int keypressBitsUpdated = KeypressMode.SetMotor2Enabled(keypressRead.Register, !isMotor2KeypressLocked);
            // write updated register
            SetKeypressMode(new KeypressMode(keypressBitsUpdated));
        }

        /// <summary>
        /// Read as a single and widened to double on every call; not cached.
        /// </summary>
        protected double GetSyncFrequency()
        {
            return GetDeviceDictionarySingle(CanIndexSyncFrequency);
        }

        /// <summary>
        /// Get keypress mode register value.
        /// </summary>
        /// <returns></returns>
        public KeypressMode GetKeypressMode()
        {
            // Reads the register from the device on every call, unlike KeypressModeRegister, which
            // returns the PDO-fed cache.
            byte data = GetDeviceDictionaryByte(CanIndexKeypressModeRegister);
            return new KeypressMode(data);
        }

        /// <summary>
        /// Set keypress mode
        /// </summary>
        /// <param name="mode"></param>
        public void SetKeypressMode(KeypressMode mode)
        {
            // Convert.ToByte throws OverflowException if Register lies outside 0 to 255, so a
            // register built from an int bit result must still fit in one byte.
            byte data = Convert.ToByte(mode.Register);
            SetDeviceDictionaryValue(CanIndexKeypressModeRegister, data);
        }

        /// <summary>
        /// Read Illuminator ExtraInput/Dout digital signals
        /// </summary>
        /// <returns></returns>
        public byte DigitalInputRead8(byte channel)
        {
            // The channel is used directly as the subindex of 0x6000. This agrees with the
            // SubIndex + channel form used in MakeDeviceStateCurrent only because the base
            // SubIndex is 0.
            return GetDeviceDictionaryByte(CanIndexDigitalInput8.Index, channel);
        } 
        #endregion

        #region Properties
        /// <summary>
        /// Gets keypress register cached value. 
        /// This is event driven so should be up to date and does NOT require device IO.
        /// </summary>
        public KeypressMode KeypressModeRegister
        {
            get
            {
                // Keeps its default value until a keypress PDO changes it. SetKeypressMode,
                // LockMotor1/2 and MakeDeviceStateCurrent never update it.
                return _keypressRegister;
            }
        }

        #region Motor 1
        /// <summary>
        /// Gets the status word.
        /// </summary>
        public Motor1StatusWord Motor1StatusWord
        {
            get
            {
                // When the status word has no transmit PDO, each read goes to the device and
                // through OnMotor1StatusWordChanged, so reading this property can raise
                // Motor1StatusWordChanged. Before MakeDeviceStateCurrent runs, the flag is at its
                // default of false, so early reads also go to the device.
                if (!this.motor1StatusWordPdoMapped)
                {
                    OnMotor1StatusWordChanged(new Motor1StatusWordChangedEventArgs(GetMotor1StatusWordFromDevice()));
                }
                return _motor1Statusword;
            }
        }

        /// <summary>
        /// Gets the control word.
        /// </summary>
        public Motor1ControlWord Motor1ControlWord
        {
            get
            {
                // Same rule as Motor1StatusWord: an unmapped control word means a device read and
                // a possible change event on every get.
                if (!this.motor1ControlWordPdoMapped)
                {
                    OnMotor1ControlWordChanged(new Motor1ControlWordChangedEventArgs(GetMotor1ControlWordFromDevice()));
                }
                return _motor1Controlword;
            }
        }

        /// <summary>
        /// Gets the mode of operation.
        /// </summary>
        public Motor1ModesOfOperation Motor1ModeOfOperation
        {
            get
            {
                // Never reads the device. When modes of operation are not PDO-mapped, the value is
                // the one last read by MakeDeviceStateCurrent.
                return _motor1ModeOfOperation;
            }
        }

        /// <summary>
        /// The actual velocity
        /// </summary>
        public float Motor1ActualVelocity
        {
            get
            {
                // Returns the cached float as is; with no velocity PDO, it stays at the value read
                // during MakeDeviceStateCurrent.
                return _motor1ActualVelocity;
            }
        }

        /// <summary>
        /// Gets the torque mode position register value.
        /// </summary>
        public int Motor1TorqueModePosition
        {
            get
            {
                // When the flag is false, each get reads one byte from the device and passes it
                // through the change handler before returning the cache.
                if (!this.motor1TorqueModePositionPdoMapped)
                {
                    OnMotor1TorqueModePositionChanged(new Int32ValueEventArgs(GetMotor1TorqueModePositionFromDevice()));
                }
                return _motor1TorqueModePosition;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the motor1 keypress is locked.
        /// </summary>
        public bool IsMotor1KeypressLocked
        {
            get
            {
                // Reflects the local flag set by MakeDeviceStateCurrent and by the lock and unlock
                // calls; it is not re-read from the device.
                return isMotor1KeypressLocked;
            }
        }
        #endregion

        #region Motor 2
        /// <summary>
        /// Gets motor2 status word
        /// </summary>
        public Motor2StatusWord Motor2StatusWord
        {
            get
            {
                // Unmapped motor 2 status word: each get reads the device and may raise
                // Motor2StatusWordChanged.
                if (!this.motor2StatusWordPdoMapped)
                {
                    OnMotor2StatusWordChanged(new Motor2StatusWordChangedEventArgs(GetMotor2StatusWordFromDevice()));
                }
                return _motor2Statusword;
            }
        }

        /// <summary>
        /// Gets motor2 control word
        /// </summary>
        public Motor2ControlWord Motor2ControlWord
        {
            get
            {
                // Unmapped motor 2 control word: each get reads the device before returning the
                // cache.
                if (!this.motor2ControlWordPdoMapped)
                {
                    OnMotor2ControlWordChanged(new Motor2ControlWordChangedEventArgs(GetMotor2ControlWordFromDevice()));
                }
                return _motor2Controlword;
            }
        }

        public Motor2ModesOfOperation Motor2ModeOfOperation
        {
            get
            {
                // Cache only, filled by MakeDeviceStateCurrent or the motor 2 mode PDO handler.
                return _motor2ModeOfOperation;
            }
        }
        #region Torque Mode
        /// <summary>
        /// Gets the torque mode position register value.
        /// </summary>
        public int Motor2TorqueModePosition
        {
            get
            {
                // Reads the device on each get while the flag is false; the value is 0 to 255
                // either way.
                if (!this.motor2TorqueModePositionPdoMapped)
                {
                    OnMotor2TorqueModePositionChanged(new Int32ValueEventArgs(GetMotor2TorqueModePositionFromDevice()));
                }
                return _motor2TorqueModePosition;
            }
        }
        #endregion
        #region Keypress
        /// <summary>
        /// Gets a value indicating whether the keypress is locked.
        /// </summary>
        public bool IsMotor2KeypressLocked
        {
            get
            {
                // Local flag only; changed by MakeDeviceStateCurrent, LockMotor2 and UnlockMotor2.
                return isMotor2KeypressLocked;
            }
        }
        #endregion
        #endregion
        #region Illuminator I/O, these are SpectrLED extra I/O of ILM
        /// <summary>
        /// Channel 1 of the 0x6000 input entry. It reads the device through DigitalInputRead8(1)
        /// when subindex 1 is not PDO-mapped, and otherwise returns the byte cached by
        /// OnDigitalInput8Changed.
        /// </summary>
        public byte DigitalInput81
        {
            get
            {
                if (!this.digitalInput8_1PdoMapped)
                {
                    OnDigitalInput8Changed(new DigitalInput8ChangedEventArgs(1, DigitalInputRead8(1)));
                }
                return _digitalInput8_1;
            }
        }

        /// <summary>
        /// Channel 2 follows the same rule at subindex 2.
        /// </summary>
        public byte DigitalInput82
        {
            get
            {
                if (!this.digitalInput8_2PdoMapped)
                {
                    OnDigitalInput8Changed(new DigitalInput8ChangedEventArgs(2, DigitalInputRead8(2)));
                }
                return _digitalInput8_2;
            }
        }
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Event handler for keypress mode changed.
        /// </summary>
        public event EventHandler<KeypressModeChangedEventArgs> KeypressModeRegisterChanged;

        #region Motor 1
        /// <summary>
        /// Event handler for motor1 status word changed
        /// </summary>
        public event EventHandler<Motor1StatusWordChangedEventArgs> Motor1StatusWordChanged;

        /// <summary>
        /// Event handler for motor1 control word changed
        /// </summary>
        public event EventHandler<Motor1ControlWordChangedEventArgs> Motor1ControlWordChanged;

        /// <summary>
        /// Event handler for motor1 mode changed
        /// </summary>
        public event EventHandler<Motor1ModeOfOperationChangedEventArgs> Motor1ModeOfOperationChanged;

        /// <summary>
        /// Event handler for motor1 actual velocity changed
        /// </summary>
        public event EventHandler<DoubleValueEventArgs> Motor1ActualVelocityChanged;

        /// <summary>
        /// event handler for motor torque mode position changed
        /// </summary>
        public event EventHandler<Int32ValueEventArgs> Motor1TorqueModePositionChanged;
        #endregion

        #region Motor 2
        /// <summary>
        /// Event handler for motor2 mode of operation changed
        /// </summary>
        public event EventHandler<Motor2ModeOfOperationChangedEventArgs> Motor2ModeOfOperationChanged;
        #endregion
        #region Torque Mode
        /// <summary>
        /// Event handler for motor position
        /// </summary>
        public event EventHandler<Int32ValueEventArgs> Motor2TorqueModePositionChanged;
        #endregion
        #region Motor 2
        /// <summary>
        /// Event handler for motor2 status word changed
        /// </summary>
        public event EventHandler<Motor2StatusWordChangedEventArgs> Motor2StatusWordChanged;

        /// <summary>
        /// Event handler for motor2 control word changed
        /// </summary>
        public event EventHandler<Motor2ControlWordChangedEventArgs> Motor2ControlWordChanged;
        #endregion
        #region Illuminator I/O, these are SpectrLED extra I/O of ILM
        /// <summary>
        /// Shared by both input channels and raised directly in OnDigitalInput8Changed rather than
        /// through EventDispatcher; handlers tell the channels apart by e.Channel.
        /// </summary>
        public event EventHandler<DigitalInput8ChangedEventArgs> DigitalInput8Changed;
        #endregion
        #endregion

        #region Private Definitions
        /// <summary>
        /// One static logger serves all instances, so every trace message includes NodeId in hex to
        /// tell the nodes apart.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(DualMotorDriver));

        /// <summary>
        /// Written only by OnKeypressRegisterChanged.
        /// </summary>
        private KeypressMode _keypressRegister;
        
        /// <summary>
        /// Each motor cache is written only by its own On...Changed handler, which also decides
        /// whether the matching event fires.
        /// </summary>
        private Motor1StatusWord _motor1Statusword;
        private Motor1ControlWord _motor1Controlword;
        private Motor1ModesOfOperation _motor1ModeOfOperation;
        /// <summary>
        /// Held as a float and returned unchanged by Motor1ActualVelocity.
        /// </summary>
        private float _motor1ActualVelocity;
        /// <summary>
        /// Both sources supply one byte, so in practice this value stays between 0 and 255.
        /// </summary>
        private int _motor1TorqueModePosition;
        
        private Motor2StatusWord _motor2Statusword;
        private Motor2ControlWord _motor2Controlword;
        private Motor2ModesOfOperation _motor2ModeOfOperation;
        private int _motor2TorqueModePosition;
        
        /// <summary>
        /// One byte per input channel, written only by OnDigitalInput8Changed.
        /// </summary>
        private byte _digitalInput8_1;
        private byte _digitalInput8_2;
        
        /// <summary>
        /// True means the value arrives by transmit PDO and the getter returns the cache. False,
        /// including the default before MakeDeviceStateCurrent, makes the getter read the device
        /// first.
        /// </summary>
        private bool motor1StatusWordPdoMapped;
        private bool motor1ControlWordPdoMapped;
        private bool motor1TorqueModePositionPdoMapped;
        private bool motor2StatusWordPdoMapped;
        private bool motor2ControlWordPdoMapped;
        private bool motor2TorqueModePositionPdoMapped;
        private bool digitalInput8_1PdoMapped;
        private bool digitalInput8_2PdoMapped;

        /// <summary>
        /// True when the motor's enabled bit in the keypress register was clear at the last
        /// MakeDeviceStateCurrent, or after the last lock or unlock call.
        /// </summary>
        private bool isMotor1KeypressLocked;
        private bool isMotor2KeypressLocked;
        #endregion

        #region CAN Indexes
        private const string Motor1ControlWordDisplayName = "Motor 1 Control Word";
        /// <summary>
        /// Dictionary addresses as (index, subindex). Motor 1 entries lie between 0x2000 and
        /// 0x2016, and motor 2 entries between 0x2020 and 0x2047.
        /// </summary>
        private static readonly CanIndex CanIndexMotor1ControlWord = new CanIndex(0x2000, 0, true, Motor1ControlWordDisplayName);

        private const string Motor1StatusWordDisplayName = "Motor 1 Status Word";
        private static readonly CanIndex CanIndexMotor1StatusWord = new CanIndex(0x2001, 0, true, Motor1StatusWordDisplayName);

        private const string Motor1ModesOfOperationDisplayName = "Motor 1 Modes of Operation";
        private static readonly CanIndex CanIndexMotor1ModesOfOperation = new CanIndex(0x2002, 0, true, Motor1ModesOfOperationDisplayName);

        private const string Motor1TargetVelocityDisplayName = "Motor 1 Target Velocity";
        private static readonly CanIndex CanIndexMotor1TargetVelocity = new CanIndex(0x2004, 0, true, Motor1TargetVelocityDisplayName);

        private const string Motor1SyncRatioDisplayName = "Motor 1 Sync Ratio";
        private static readonly CanIndex CanIndexMotor1SyncRatio = new CanIndex(0x2005, 0, true, Motor1SyncRatioDisplayName);

        private const string Motor1ActualVelocityDisplayName = "Motor 1 Actual Velocity";
        private static readonly CanIndex CanIndexMotor1ActualVelocity = new CanIndex(0x2009, 0, true, Motor1ActualVelocityDisplayName);

        private const string Motor1CurrentDisplayName = "Motor 1 Current";
        private static readonly CanIndex CanIndexMotor1Current = new CanIndex(0x2007, 0, true, Motor1CurrentDisplayName);

        private const string Motor1MaxCurrentDisplayName = "Motor 1 Max Current";
        private static readonly CanIndex CanIndexMotor1MaxCurrent = new CanIndex(0x2008, 0, true, Motor1MaxCurrentDisplayName);

        private const string Motor1EncoderPositionDisplayName = "Motor 1 Encoder Position";
        private static readonly CanIndex CanIndexMotor1EncoderPosition = new CanIndex(0x2015, 0, true, Motor1EncoderPositionDisplayName);

        private const string Motor1TorqueModePositionDisplayName = "Motor 1 Torque Mode Position Register";
        private static readonly CanIndex CanIndexMotor1TorqueModePosition = new CanIndex(0x2016, 0, true, Motor1TorqueModePositionDisplayName);

        private const string Motor2ControlWordDisplayName = "Motor 2 Control Word";
        private static readonly CanIndex CanIndexMotor2ControlWord = new CanIndex(0x2020, 0, true, Motor2ControlWordDisplayName);

        private const string Motor2StatusWordDisplayName = "Motor 2 Status Word";
        private static readonly CanIndex CanIndexMotor2StatusWord = new CanIndex(0x2021, 0, true, Motor2StatusWordDisplayName);

        private const string Motor2ModesOfOperationDisplayName = "Motor 2 Modes of Operation";
        private static readonly CanIndex CanIndexMotor2ModesOfOperation = new CanIndex(0x2022, 0, true, Motor2ModesOfOperationDisplayName);

        private const string Motor2LlcTargetPercentDisplayName = "Motor 2 LLC Target Percent";
        private static readonly CanIndex CanIndexMotor2LlcTargetPercent = new CanIndex(0x2028, 0, true, Motor2LlcTargetPercentDisplayName);

        private const string Motor2LlcTravelDisplayName = "Motor 2 LLC Travel";
        /// <summary>
        /// LLC travel and LLC home offset share index 0x2029 and differ only by subindex, 1 and 2.
        /// </summary>
        private static readonly CanIndex CanIndexMotor2LlcTravel = new CanIndex(0x2029, 1, true, Motor2LlcTravelDisplayName);

        private const string Motor2LlcHomeOffsetDisplayName = "Motor 2 LLC Home Offset";
        private static readonly CanIndex CanIndexMotor2LlcHomeOffset = new CanIndex(0x2029, 2, true, Motor2LlcHomeOffsetDisplayName);

        private const string Motor2TargetPositionDispalyName = "Motor 2 Target Position";
        /// <summary>
        /// Protected and not readonly, unlike most indexes here, so derived classes can read or
        /// reassign this one and the actual-position index below.
        /// </summary>
        protected static CanIndex CanIndexMotor2TargetPosition = new CanIndex(0x2031, 0, true, Motor2TargetPositionDispalyName);

        private const string Motor2ActualPositionDisplayName = "Motor 2 Actual Position";
        protected static CanIndex CanIndexMotor2ActualPosition = new CanIndex(0x2032, 0, true, Motor2ActualPositionDisplayName);

        private const string Motor2CurrentDispalyName = "Motor 2 Current";
        private static readonly CanIndex CanIndexMotor2Current = new CanIndex(0x2034, 0, true, Motor2CurrentDispalyName);

        private const string Motor2MaxCurrentDisplayName = "Motor 2 Max Current";
        private static readonly CanIndex CanIndexMotor2MaxCurrent = new CanIndex(0x2036, 0, true, Motor2MaxCurrentDisplayName);

        private const string Motor2TorqueModePositionDisplayName = "Motor 2 Torque Mode Position Register";
        private static readonly CanIndex CanIndexMotor2TorqueModePosition = new CanIndex(0x2047, 0, true, Motor2TorqueModePositionDisplayName);

        private const string Motor2EncoderPositionDisplayName = "Motor 2 Encoder Position";
        private static readonly CanIndex CanIndexMotor2EncoderPosition = new CanIndex(0x2046, 0, true, Motor2EncoderPositionDisplayName);

        private const string SyncFrequencyDisplayName = "Sync Frequency";
        private static readonly CanIndex CanIndexSyncFrequency = new CanIndex(0x2010, 0, true, SyncFrequencyDisplayName);
        
        private const string KeypressModeRegisterDisplayName = "Keypress Mode Register";
        /// <summary>
        /// Subindex 0x08 is part of the match, so a PDO entry at 0x2044 with any other subindex is
        /// not treated as the keypress register.
        /// </summary>
        private static readonly CanIndex CanIndexKeypressModeRegister = new CanIndex(0x2044, 0x08, true, KeypressModeRegisterDisplayName);

        private const string DigitalInput8DisplayName = "Digital Input8";
        /// <summary>
        /// Subindex 0 acts as a base: channel n is addressed at subindex 0 + n. The PDO match in
        /// InitializeTransmitPdoProcessing ignores the subindex entirely.
        /// </summary>
        private static readonly CanIndex CanIndexDigitalInput8 = new CanIndex(0x6000, 0x00, true, DigitalInput8DisplayName);
        #endregion
    }
}
