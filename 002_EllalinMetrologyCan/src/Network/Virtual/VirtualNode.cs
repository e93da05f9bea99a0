/*
 * Keeps the simulated state of a CANopen node: dictionary entries, plus one transmit-PDO state for
 * each transmit PDO map. Both collections are rebuilt from the device configuration each time
 * Configuration is assigned. GetTransmitPdoState then looks up a state by COB-ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.Network.Virtual;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using CanNode=Ellalin.Metrology.Can.DS301.CanNode;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    class VirtualNode
    {
        /// <summary>
        /// Assigning null leaves both collections empty.
        /// </summary>
        private DeviceConfiguration configuration;
        private VirtualDictionaryEntryCollection dictionaryEntries;
        private List<TransmitPdoState> transmitPdoEventStatus;

        public VirtualNode()
        {
            dictionaryEntries = new VirtualDictionaryEntryCollection();
            transmitPdoEventStatus = new List<TransmitPdoState>();
        }

        public DeviceConfiguration Configuration
        {
            get { return configuration; }
            set 
            { 
                // The field is set before the two updates because both of them read it through the
                // Configuration property.
                this.configuration = value;
                this.UpdateTransmitPdoStateCollection();
                this.UpdateVirtualDictionaryEntries();
            }
        }

        public VirtualDictionaryEntryCollection DictionaryEntries
        {
            get { return dictionaryEntries; }
        }

        public List<TransmitPdoState> TransmitPdoStates
        {
            get { return transmitPdoEventStatus; }
        }

        public TransmitPdoState GetTransmitPdoState(Pdo pdo)
        {
            foreach (TransmitPdoState pdoState in transmitPdoEventStatus)
            {
                // The map's COB-ID is matched against the Id of the PDO's COB-ID. The first match
                // is returned, and null means no transmit map has that ID.
                if (pdoState.PdoMap.CobId == pdo.CobId.Id)
                {
                    return pdoState;
                }
            }
            return null;
        }

        private void UpdateTransmitPdoStateCollection()
        {
            if (this.Configuration != null)
            {
                // The list is cleared before it is refilled, so reassigning a configuration
                // replaces the states instead of adding to them.
                transmitPdoEventStatus.Clear();
                foreach (PdoMap pdo in Configuration.Dictionary.TransmitPdoMaps)
                {
                    transmitPdoEventStatus.Add(new TransmitPdoState(pdo));
                }
            }
            else
            {
                transmitPdoEventStatus.Clear();
            }
        }

        private void UpdateVirtualDictionaryEntries()
        {
            this.dictionaryEntries.Clear();
            if (this.Configuration == null)
            {
                return;
            }
            ReadOnlyCommunicationVarObjectCollection vob = this.Configuration.Dictionary.CommunicationVarObjects;
            foreach (CommunicationVarObject varObj in vob)
            {
                VirtualDictionaryEntry entry = new VirtualDictionaryEntry(varObj);

                try
                {
                    // An object whose ParameterValue is null or empty still gets an entry, but its
                    // DictionaryValue is not set here.
                    if (varObj.ParameterValue != null
                        && varObj.ParameterValue.Length > 0)
                    {
                        byte[] dictionaryValue
                            = DictionaryEntryConverter.GetBytes((DictionaryEntryDataType)varObj.DataType, varObj.ParameterValue);
                        entry.DictionaryValue = dictionaryValue;
                    }
                }

                catch (Exception ex)
                {
                }

                // Every communication variable object gets an entry, including one whose value
                // conversion threw, because the exception is caught above.
                this.dictionaryEntries.Add(entry);
            }
        }
    }
}
