/*
 * Drives a hand-held remote on the CAN bus. Initialization clears the transmit PDO processors and
 * registers one keypress handler for both wand keypress COB-IDs. It then requests all transmit
 * PDOs and marks the hardware Normal. Each keypress PDO's first data byte becomes a
 * HandHeldRemoteButtons value, raised as ButtonPressed through EventDispatcher. Enabled reads and
 * writes bit 0 of the control register in the device dictionary. RampStateChangedEventArgs is a
 * small read-only carrier of a RampState.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Common;
using System.Diagnostics;
using Ellalin.Metrology.Common.Factory;

namespace Ellalin.Metrology.Can.Device
{
    public class RampStateChangedEventArgs : EventArgs
    {
        private RampState state;

        public RampStateChangedEventArgs(RampState state)
        {
            this.state = state;
        }

        public RampState State
        {
            get { return this.state; }
        }
    }

    [ActivationFactory("HandHeldRemote", false)]
    public class HandHeldRemote : CanNode
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HandHeldRemote));

        #region "Fields"

        /// <summary>
        /// Dictionary entries at indexes 0x2000, 0x2002 and 0x2003, subindex 0. They can refer to
        /// the display-name constants declared below them because constants are resolved at compile
        /// time.
        /// </summary>
        private static CanIndex CanIndexButtonPressStatusRegister = new CanIndex(0x2000, 0, true, DisplaynameButtonPressStatusRegister);
        private static CanIndex CanIndexControlRegister = new CanIndex(0x2002, 0, true, DisplayNameControlRegister);
        private static CanIndex CanIndexTimeUntilRepeaseRegister = new CanIndex(0x2003, 0, true, DisplayNameTimeUntilRepeat);

        private const string DisplaynameButtonPressStatusRegister = "Button Press Status Register";
        private const string DisplayNameControlRegister = "Control Register";
        private const string DisplayNameTimeUntilRepeat = "Time Until Repeat";

        private const int ControlRegisterEnableBit = 0x0001;
        private const int CobIdWand1Keypress = 0x01C8;
        private const int CobIdWand2Keypress = 0x01c9;
        private const int CobIdWand2LowBatt = 0x02c9;

        /// <summary>
        /// One delegate instance, created in the constructor and passed to both keypress
        /// registrations.
        /// </summary>
        private EventHandler<PdoReceivedEventArgs> keypressCallback;
        #endregion

        #region "Methods"

        [CLSCompliant(false)]
        public HandHeldRemote(IDS301Device dev) : base(dev)
        {
            // Marks this node type as supporting sleep mode before any initialization runs.
            this.IsSleepModeSupported = true;
            this.keypressCallback = OnKeyPressPdoRecieved;
        }

        protected override void InitializeImplementation()
        {
            // The base runs first, then the keypress handlers are registered, then the transmit
            // PDOs are requested. The hardware is marked Normal only after all three steps.
            base.InitializeImplementation();
            InitializeTransmitPdoProcessing();
            MakeDeviceStateCurrent();
            this.SetHardwareDeviceState(HardwareDeviceState.Normal);
        }

        public bool Enabled
        {
            get
            {
                // True when bit 0 is set, whatever the other bits are. For example, 0x03 reads
                // true and 0x02 reads false.
                byte controlRegister = this.GetDeviceDictionaryByte(CanIndexControlRegister);
                if ((controlRegister & ControlRegisterEnableBit) == ControlRegisterEnableBit)
                {
                    return true;
                }
                return false;
            }
            set
            {
                // Writes the whole byte, 0x01 or 0x00, so every other bit of the control register
                // is written as zero.
                byte flag = 0;
                if (value)
                {
                    flag = ControlRegisterEnableBit;
                }
                this.SetDeviceDictionaryValue(CanIndexControlRegister, flag);
            }
        }
        #endregion


        #region "private methods"
        private void InitializeTransmitPdoProcessing()
        {
            // Existing transmit PDO data processors are removed before the two keypress handlers
            // are added, so this method runs against an empty set each time.
            this.InnerTransmitPdoDataProcessors.Clear();

            this.RegisterPdoEvent(new Pdo(CobIdWand1Keypress, 0), this.keypressCallback);

            this.RegisterPdoEvent(new Pdo(CobIdWand2Keypress, 0), this.keypressCallback);
        }
        #endregion

        #region Framework Methods



        protected override void VerifyDeviceConfiguration()
        {
           // Only the button status and control registers are checked. The time-until-repeat entry
           // is not verified here.
           VerifyCommunicationVarObject(CanIndexButtonPressStatusRegister);
           VerifyCommunicationVarObject(CanIndexControlRegister);        }



        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + this.NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }
            // Asks the node to send all of its transmit PDOs so the current state is reported.
            this.RequestAllTransmitPDOs();
        }


        protected override void RegisterPdoEvents()
        {
            // Transmit only
            this.RegisterTrasmitPdos();
        }

        private void RegisterTrasmitPdos()
        {
            // Registers each enabled transmit PDO map by its COB-ID and skips disabled maps. After
            // the loop, the wand-2 keypress COB-ID is registered explicitly.
            foreach (Configuration.PdoMap pdo in this.Dictionary.TransmitPdoMaps)
            {
                if (pdo.IsEnabled)
                {
                    this.RegisterPdoWithDataProcessorFramework(new Pdo(pdo.CobId, 0));
                }
            }
            this.RegisterPdoWithDataProcessorFramework(new Pdo(CobIdWand2Keypress, 0));
        }


        protected override void RegisterCanEmcyEvents()
        {
            // not in DS301
        }


        private void OnKeyPressPdoRecieved(object sender, PdoReceivedEventArgs e)
        {
            string message;

            if (log.IsDebugEnabled)
            {
                message = String.Format("ID:{0} OnReceiveButtonPressStatus", NodeId.ToString("X"));
                log.Debug(message);
            }

            byte[] data = e.Pdo.Data;

            // A null payload raises nothing. Otherwise only the first byte is used, so a payload
            // starting with 0x04 reports button value 4.
            if (data != null)
            {
                this.OnButtonPressed(new HandHeldRemoteButtonPressedEventArgs((HandHeldRemoteButtons)data[0] ));
            }
        }

        protected virtual void OnButtonPressed(HandHeldRemoteButtonPressedEventArgs args)
        {
            if (log.IsDebugEnabled)
            {
                string message = String.Format("ID:{0} OnButtonPressed, Button:{1}", NodeId.ToString("X"), args.Button);
                log.Debug(message);
            }
            // Hands the current ButtonPressed delegate, this node as sender, and the arguments to
            // EventDispatcher.FireAsync.
            EventDispatcher.FireAsync(this.ButtonPressed, this, args);
        }

        public event EventHandler<HandHeldRemoteButtonPressedEventArgs> ButtonPressed;

        #endregion
    }
}
