/*
 * Holds one entry of the virtual network's object dictionary: the index and subindex copied from a
 * CommunicationVarObject, plus the entry's raw byte value. The constructor converts the object's
 * parameter value to bytes according to the object's data type. If there is no parameter value, or
 * the conversion throws, the value is left as an empty array and a warning is traced. After
 * construction, DictionaryValue can be read or replaced as raw bytes.
 */
using System;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.ValuedDictionary;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.ErrorHandling.EllalinCan.Checkout;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    internal class VirtualDictionaryEntry
    {
        #region Constructors
        public VirtualDictionaryEntry(CommunicationVarObject dictionaryObject)
        {
            InitializeEntry(dictionaryObject);
        }
        #endregion

        #region Public Non-Inherited Properties
        public DictionaryIndex Index
        {
            get
            {
                return index;
            }
        }

        public byte[] DictionaryValue
        {
            get
            {
                return dictionaryValue;
            }
            set
            {
                // Stores the given array as is, with no check of its length against the entry's
                // data type.
                dictionaryValue = value;
            }
        }
        #endregion

        #region Member Functions
        private void InitializeEntry(CommunicationVarObject dictObject)
        {
            dictionaryObject = dictObject;
            index = new DictionaryIndex();
            index.Index = dictionaryObject.Index;
            index.SubIndex = dictionaryObject.SubIndex;

            // Starts empty so that an entry without a parameter value still has a non-null value.
            dictionaryValue = new byte[0];

            try
            {
                if (dictionaryObject.ParameterValue != null &&
                    dictionaryObject.ParameterValue.Length > 0)
                {
                    dictionaryValue = DictionaryEntryConverter.GetBytes((DictionaryEntryDataType)dictObject.DataType, dictObject.ParameterValue);
                }
            }
            catch (Exception ex)
            {
                // A failed conversion is traced and leaves an empty value instead of letting the
                // constructor throw.
                System.Diagnostics.Trace.TraceWarning("Parameter value of dictionary entry {0:X4}.{1:X2} could not be converted: {2}", dictionaryObject.Index, dictionaryObject.SubIndex, ex);
                dictionaryValue = new byte[0];
            }
        }
        #endregion

        #region Private Members
        private DictionaryIndex index;
        private CommunicationVarObject dictionaryObject;
        private byte[] dictionaryValue;
        #endregion Private Members
    }
}
