/*
 * Pushes the parameter values held in each node's object dictionary onto the device through SDO
 * writes. ConfigureNode first asks DoesNodeRequireConfiguration whether a pass is needed. It then
 * writes every supported plain variable and array, rewrites each transmit and receive PDO, stamps
 * the configuration file time on the device, and can optionally store parameters. Each failed SDO
 * write is wrapped in a ConfigurationException and sent through OnConfigurationErrorEvent, which
 * throws unless a ConfigurationError handler sets IgnoreEvent, so the handler decides whether one
 * bad entry aborts the node. ConfiguringEntry lets callers cancel single writes, and StatusMessage
 * reports arrays that were only partly written.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;
using System.Diagnostics.CodeAnalysis;
using Ellalin.Metrology.Common.Logging;
using System.Globalization;
using System.Threading;

namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// 
    /// </summary>
    public class ConfigurationManager
    {
        /// <summary>
        /// Shared by all instances. Every Debug message below is built only inside an
        /// IsDebugEnabled check, so no string formatting happens when debug logging is off.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ConfigurationManager));

        #region Fields
        /// <summary>
        /// Used only by the parameterless ConfigureNodes overload; the other entry points take
        /// their nodes as arguments.
        /// </summary>
        private CanNodeCollection nodeCollection;

        /// <summary>
        /// Left false by both constructors, so storing parameters after configuration must be
        /// switched on through SaveParametersOnConfiguration.
        /// </summary>
        private bool saveParametersOnConfiguration = false;
        /// <summary>
        /// These initial values are overwritten: the parameterless constructor sets both flags
        /// below to true, and the other constructor chains to it.
        /// </summary>
        private bool supportVerifyConfigurationDateTime = false;
        private bool verifyArrayObjectExistanceBeforeConfiguration = false;
        #endregion

        #region Constructors
        /// <summary>
        /// 
        /// </summary>
        public ConfigurationManager()    
        {
            // Gives ConfigureNodes() a collection of its own to walk, so nodeCollection is set
            // even when no collection is supplied.
            nodeCollection = new CanNodeCollection();
            supportVerifyConfigurationDateTime = true;
            verifyArrayObjectExistanceBeforeConfiguration = true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="collection"></param>
        public ConfigurationManager(CanNodeCollection collection)
            : this()
        {
            // Chaining to this() sets the flags and a throwaway collection first, and that
            // collection is replaced here by the argument exactly as given.
            nodeCollection = collection;
            supportVerifyConfigurationDateTime = true;
        }
        #endregion

        #region Implementation
        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Precoditions will ensure argument to method is = null.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", MessageId = "nodeCollection", Justification = "Reviewed. Suppression is OK here.")]
        public void ConfigureNodes()
        {
            // Delegates to the overload, using the collection chosen at construction.
            ConfigureNodes(nodeCollection);
        }

        /// <summary>
        /// 
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Precoditions will ensure argument to method is = null.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", MessageId = "nodes", Justification = "Reviewed. Suppression is OK here.")]
        public void ConfigureNodes(CanNodeCollection nodes)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ConfigureNodes");
            }

            // Nodes are configured one after another in collection order. An exception thrown out
            // of one node stops the loop and leaves the later nodes untouched.
            foreach (CanNode node in nodes)
            {
                ConfigureNode(node);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        [CLSCompliant(false)]
        public void ConfigureNode(IDS301Device node)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ConfigureNode - NodeId: " + node.NodeId.ToString("X"));
            }

            // Only configure a node that requires configuration
            if(DoesNodeRequireConfiguration(node))
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ConfigureNode - NodeId: " + node.NodeId.ToString("X") + " requires configuration.");
                }

                // Only indexes listed as supported are visited. Each is written either as a
                // variable or as an array; an object that is neither, such as a record, is not
                // written by this loop.
                SupportedObject[] sObj = node.Dictionary.GetSupportedObjects();

                if(log.IsDebugEnabled)
                {
                    log.Debug("ConfigureNode - Configure supported objects.");
                }

                foreach (SupportedObject supObj in sObj)
                {
                    DictionaryObject dictObj = node.Dictionary[supObj.Index];
                    VarObject v = dictObj as VarObject;
                    ArrayObject a = dictObj as ArrayObject;

                    if (v != null)
                    {
                        ConfigureVar(node, v);
                    }
                    else if (a != null)
                    {
                        ConfigureArray(node, a);
                    }
                }

                // Configure Pdos
                ConfigurePdos(node);

                //Write last write time to device in order to optimize configuration
                if (node.ProgrammingProfile.IsVerifyConfigurationSupported && supportVerifyConfigurationDateTime)
                {
                    // This runs only after every variable, array and PDO write has returned, so
                    // the stored time matches the file only after a full pass. If an error escapes
                    // earlier, the old time stays on the device and the next call configures the
                    // node again.
                    node.ProgrammingProfile.VerifyConfigurationDateTime = node.Configuration.LastFileWriteTimeUtc;
                }

                // Store Configuration
                PerformStoreConfiguration(node);
            }
            else
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ConfigureNode - NodeId: " + node.NodeId.ToString("X") +  " does not require configuration.");
                }
            }
        } 

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        [CLSCompliant(false)]
        public bool DoesNodeRequireConfiguration(IDS301Device node)
        {
            // A node that refuses configuration is never written, whatever the register or
            // timestamp checks would say.
            if (!node.IsConfigurationAllowed)
                return false;

            // If the device supports the verify comparison operation,
            // use that to decide if the node requires configuration.
            IVerifyConfigurationByRegister regDevice = node as IVerifyConfigurationByRegister;
            // The register comparison takes precedence. When it is enabled, the timestamp branch
            // is not consulted, even if the register cannot be read.
            if (regDevice != null && regDevice.VerifyConfigurationByComparingRegister)
            {
                CanIndex idx = null;
                try
                {
                    // A malformed register string leaves idx null. The method then falls through
                    // to return true, so the node is fully configured.
                    idx = CanIndex.Parse(regDevice.VerifyConfigurationRegister);
                }
                catch (FormatException)
                {
                    // idx is a good var index, so we don't need to handle unsuccessful parse.
                }

                if (idx != null)
                {
                    // check whether the register value matches the value in the config file.
                    VarObject vo = node.Dictionary[idx.Index, idx.SubIndex];
                    if (vo != null)
                    {
                        // The answer comes straight from VarDifferenceScan on this single register
                        // entry; the rest of the dictionary is not compared.
                        NetworkScanner ns = new NetworkScanner();
                        return ns.VarDifferenceScan(node, vo);
                    }
                }
            }
            else if (node.ProgrammingProfile.IsVerifyConfigurationSupported && supportVerifyConfigurationDateTime)
            {
                // Both times are wrapped in TimeOfDay and compared for equality. A match means the
                // device was last stamped from this very file, so the pass is skipped.
                TimeOfDay nodeLastWriteTime = new TimeOfDay(node.ProgrammingProfile.VerifyConfigurationDateTime);
                TimeOfDay configLastWriteTime = new TimeOfDay(node.Configuration.LastFileWriteTimeUtc);
                if (nodeLastWriteTime == configLastWriteTime)
                {
                    return false;
                }
            }

            // Reached whenever no check showed the device to be current: there is no register or
            // timestamp support, the register is unparsable or unknown, or the times differ.
            return true;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="v"></param>
        private void ConfigureVar(IDS301Device node, VarObject v)
        {
            // Check if Write is Supported
            if (DoesVarRequireConfiguration(v))
            {
                if (log.IsDebugEnabled)
                {
                    string msg = string.Format(CultureInfo.InvariantCulture, "ConfigureNodeVar - NodeId: {0} Index: {1} SubIndex: {2} requires configuration.", 
                        node.NodeId.ToString("X"), v.Index.ToString("X"), v.SubIndex.ToString("X"));
                    log.Debug(msg);
                }

                // Raise ConfiguringEntry event.
                ConfigureEntryEventArgs args = new ConfigureEntryEventArgs(v);
                // Handlers see the VarObject before anything is sent and may set Cancel to skip
                // just this entry; the rest of the node is still configured.
                OnConfiguringEntry(args);

                if (!args.Cancel)
                {
                    string dataString = v.ParameterValue;

                    try
                    {
                        // The dictionary's text value is converted to bytes according to the
                        // entry's data type, and the whole value goes out in one SDO write to the
                        // same index and subindex.
                        node.SdoWrite(v.Index, v.SubIndex, DictionaryEntryConverter.GetBytes(v.DataType, dataString));
                    }
                    catch (SdoException ex)
                    {
                        string msg = string.Format(CultureInfo.InvariantCulture,
                            "Configuration error setting entry [{0}sub{1}].{2}{3}{4}", v.Index.ToString("X"), v.SubIndex.ToString("X"), Environment.NewLine, Environment.NewLine, ex.Message);

                        // Only SdoException is caught here; other exceptions, for example from the
                        // byte conversion, propagate unchanged. OnConfigurationErrorEvent rethrows
                        // this wrapper unless a handler ignores it, and in that case configuration
                        // moves on to the next entry.
                        ConfigurationException exception = new ConfigurationException(msg, ex);
                        OnConfigurationErrorEvent(new ConfigurationErrorEventArgs(exception));
                    }
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        string msg = string.Format(CultureInfo.InvariantCulture, "ConfigureNodeVar - NodeId: {0} Index: {1} SubIndex: {2} configuration cancelled.", 
                            node.NodeId.ToString("X"), v.Index.ToString("X"), v.SubIndex.ToString("X"));
                        log.Debug(msg);
                    }
                }
            }
            else
            {
                if (log.IsDebugEnabled)
                {
                    string msg = string.Format(CultureInfo.InvariantCulture, "ConfigureNodeVar - NodeId: {0} Index: {1} SubIndex: {2} does not require configuration.", 
                        node.NodeId.ToString("X"), v.Index.ToString("X"), v.SubIndex.ToString("X"));
                    log.Debug(msg);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="a"></param>
        private void ConfigureArray(IDS301Device node, ArrayObject a)
        {
            // Arrays flagged to refuse writes, and PDO record indexes, are skipped; ConfigurePdos
            // writes the PDO arrays instead.
            if (DoesArrayRequireConfiguration(a))
            {
                // Get the subelements
                VarObjectCollection segments = a.SubElements;

                // Check to see how many segments are supported on the device
                // If the firmware contains extra segments as compared to
                // the config file, we do not want to configure them / the
                // extra segments will not be setup in the config file and
                // could contain garbage.
                ulong numInArrayOnDevice;
                try
                {
                    // segments[0] is subindex 0. Its data type decides how many bytes of the
                    // device's element count are read.
                    numInArrayOnDevice = NumObjectsInArrayOnDevice(node, a.Index, segments[0].DataType);
                }
                catch (SdoException ex)
                {
                    // With the existence check off, the raw read failure propagates and aborts the
                    // node. With the check on, the failure is reported as a
                    // ConfigurationException, and if that is ignored, only this array is skipped.
                    if (!verifyArrayObjectExistanceBeforeConfiguration)
                    {
                        throw;
                    }

                    string msg = string.Format(CultureInfo.InvariantCulture,
                        "Configuration error reading array object [{0}] from device.{1}{2}{3}", a.Index.ToString("X"), Environment.NewLine, Environment.NewLine, ex.Message);

                    ConfigurationException exception = new ConfigurationException(msg, ex);
                    OnConfigurationErrorEvent(new ConfigurationErrorEventArgs(exception));
                    return;
                }
                numInArrayOnDevice = numInArrayOnDevice + 1; // Add 1 to this for the count, since it does not include the "element 0" in the array.

                // Get number of segments in config file.
                ulong numInConfigFile;
                // The file count may be written as hex with either a 0x or a 0X prefix, because
                // the prefix test runs on a lower-cased copy. Anything else is parsed as plain
                // decimal.
                if(segments[0].ParameterValue.ToLower(CultureInfo.InvariantCulture).StartsWith("0x", StringComparison.Ordinal))
                {
                    string hexNum = segments[0].ParameterValue.Substring(2); // Strip "0x" off front.
                    // A failed parse leaves the count at 0, so after the increment below only
                    // element 0 is written.
                    UInt64.TryParse(hexNum, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out numInConfigFile);
                }
                else
                {
                    // This parse uses the current culture's integer rules, and a failed parse also
                    // yields 0.
                    UInt64.TryParse(segments[0].ParameterValue, out numInConfigFile); // Let method determine format
                }
                numInConfigFile = numInConfigFile + 1; // Add 1 to this for the count, since it does not include the "element 0" in the array.

                // Ensure that the number in array on the device does not exceed the number of
                // elements in the config file.  Whichever is lower will be used.  If the device
                // does not have all entries the DCF has, give a warning. If the device has more
                // entries than the config, then ignore them.
                if(numInArrayOnDevice > numInConfigFile)
                {
                    // Worked example: the device's subindex 0 reads 4 and the file says 0x06,
                    // which gives counts of 5 and 7. With 7 sub-elements loaded, the clamps keep
                    // 5.
                    numInArrayOnDevice = numInConfigFile;
                }
                // The count also never exceeds the number of sub-elements actually loaded, so
                // segments[i] below stays in range even when the file's count claims more.
                if(numInArrayOnDevice > (ulong)segments.Count)
                {
                    numInArrayOnDevice = (ulong)segments.Count;
                }
                // This fires whenever the clamped count ends below the file's count, whether the
                // device or the loaded sub-elements were short. In the example above, 5 < 7
                // reports that entries are skipped.
                if(numInArrayOnDevice < numInConfigFile)
                {
                    string msg = string.Format(CultureInfo.InvariantCulture, "Skipping configuration of entries in array object [{0:X}] ({1}). Number of elements read from device({2}) is less than the number of elements read in the DCF({3}).", a.Index, a.Name, numInArrayOnDevice, numInConfigFile);
                    OnStatusMessageReporting(new StatusMessageEventArgs(msg));
                }

                // Configure each segment
                for (int i = 0; (ulong)i < numInArrayOnDevice; i++)
                {
                    // Elements are taken by position in SubElements, starting with subindex 0
                    // itself. Each one still passes through DoesVarRequireConfiguration and the
                    // ConfiguringEntry event.
                    ConfigureVar(node, segments[i]);
                }
            }
        }

        /// <summary>
        /// This is used to find out how many elements of any given array type are in the device.
        /// Some industrial ethernet and CAN devices (especialy CLIP5 and FAM) have different
        /// amounts for elements for arrays, depending on their firmware or feature level.  This
        /// will be a problem if the config file has more segments, or logs, than the device does.
        /// NOTE:  This method is different than ObjectDictionary::NumObjectsInArray, because
        /// that method looks in the local object dictionary (DCF) to find out how many objects
        /// exist in the array, while this method will check the firmware (via SDO transfer) to
        /// determine how many objects it has.
        /// </summary>
        /// <param name="node">Device to get info from.</param>
        /// <param name="index">Index of the array.</param>
        /// <param name="dcfDataType">
        /// Data type of the first byte in the array 
        /// (element 0 of the array) as read in from the dcf file.</param>
        private static ulong NumObjectsInArrayOnDevice(IDS301Device node, UInt16 index, UInt16 dcfDataType)
        {
            int numBytesToRead;
            ulong retVal = 0L;
            Sdo sdo;
            int i;

            // Determine how many bytes to read.
            switch (dcfDataType)
            {
                case (UInt16)DictionaryEntryDataType.Integer16:
                case (UInt16)DictionaryEntryDataType.Unsigned16:
                    numBytesToRead = 2;
                    break;

                case (UInt16)DictionaryEntryDataType.Integer24:
                case (UInt16)DictionaryEntryDataType.Unsigned24:
                    numBytesToRead = 3;
                    break;

                case (UInt16)DictionaryEntryDataType.Integer32:
                case (UInt16)DictionaryEntryDataType.Unsigned32:
                case (UInt16)DictionaryEntryDataType.Real32:
                    numBytesToRead = 4;
                    break;

                case (UInt16)DictionaryEntryDataType.Integer40:
                case (UInt16)DictionaryEntryDataType.Unsigned40:
                    numBytesToRead = 5;
                    break;

                case (UInt16)DictionaryEntryDataType.Unsigned48:
                    numBytesToRead = 6;
                    break;

                case (UInt16)DictionaryEntryDataType.Integer56:
                case (UInt16)DictionaryEntryDataType.Unsigned56:
                    numBytesToRead = 7;
                    break;

                case (UInt16)DictionaryEntryDataType.Real64:
                case (UInt16)DictionaryEntryDataType.Integer64:
                case (UInt16)DictionaryEntryDataType.Unsigned64:
                    numBytesToRead = 8;
                    break;

                // Every data type not listed, including the 8-bit types, reads a single byte.
                default:
                    numBytesToRead = 1;
                    break;
            }

            // Read info from node
            if (numBytesToRead > 0)
            {
                // Subindex 0 of the array holds its highest subindex, and the read requests
                // exactly the byte width chosen above. An SdoException is not caught here;
                // ConfigureArray decides how to handle it.
                sdo = node.SdoRead(index, 0x00, numBytesToRead);

                // Bytes are combined little-endian, with byte i shifted left by 8*i. For a 16-bit
                // type with data {0x10, 0x02} the result is 0x0210, which is 528. The loop expects
                // Data to hold at least numBytesToRead bytes.
                for (i = 0; i < numBytesToRead; i++)
                {
                    switch (i)
                    {
                        case 0:
                            retVal = retVal + sdo.Data[i];
                            break;
                        case 1:
                            retVal = retVal + (((ulong)sdo.Data[i]) << 8);
                            break;
                        case 2:
                            retVal = retVal + (((ulong)sdo.Data[i]) << 16);
                            break;
                        case 3:
                            retVal = retVal + (((ulong)sdo.Data[i]) << 24);
                            break;
                        case 4:
                            retVal = retVal + (((ulong)sdo.Data[i]) << 32);
                            break;
                        case 5:
                            retVal = retVal + (((ulong)sdo.Data[i]) << 40);
                            break;
                        case 6:
                            retVal = retVal + (((ulong)sdo.Data[i]) << 48);
                            break;
                        case 7:
                            retVal = retVal + (((ulong)sdo.Data[i]) << 56);
                            break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        private void ConfigurePdos(IDS301Device node)
        {
            if(log.IsDebugEnabled)
            {
                log.Debug("ConfigureNode - Configure pdos.");
            }

            // Configure Transmit Pdos
            ReadOnlyPdoMapCollection pdoMaps = node.Dictionary.TransmitPdoMaps;
            // Transmit PDOs are rewritten before receive PDOs, and ConfigurePdo handles each map
            // on its own.
            foreach (PdoMap map in pdoMaps)
            {
                ConfigurePdo(node, map);
            }

            // Configure Receive Pdos
            pdoMaps = node.Dictionary.ReceivePdoMaps;
            foreach (PdoMap map in pdoMaps)
            {
                ConfigurePdo(node, map);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="map"></param>
        private void ConfigurePdo(IDS301Device node, PdoMap map)
        {
            // variable configuration
            RecordObject pdoCommRecord = node.Dictionary[map.CommunicationRecordIndex] as RecordObject;
            // The mapping record is taken to sit 0x200 above the communication record, as in the
            // CANopen layout: 0x1800 pairs with 0x1A00, and 0x1400 with 0x1600.
            RecordObject pdoMapRecord = node.Dictionary[Convert.ToUInt16(map.CommunicationRecordIndex + 0x200)] as RecordObject;

            // A communication record flagged to refuse writes leaves the whole PDO untouched,
            // including its mapping.
            if (CheckPdoRecordConfiguration(pdoCommRecord))
            {
                // The PDO is invalidated and its mapping count zeroed before any parameter
                // changes, because CANopen accepts mapping changes only in that state. The steps
                // after the writes reverse this.
                DisablePdo(node, map, pdoCommRecord);
                DisableMapping(node, map, pdoMapRecord);
                
                // Cancelling here skips only the communication parameters from subindex 2 up; the
                // disable and enable writes around it still happen.
                ConfigureEntryEventArgs args = new ConfigureEntryEventArgs(pdoCommRecord);
                OnConfiguringEntry(args);
                if (!args.Cancel)
                    SetPdoCommParameters(node, pdoCommRecord);

                args = new ConfigureEntryEventArgs(pdoMapRecord);
                OnConfiguringEntry(args);
                if (!args.Cancel)
                    SetPdoMapParameters(node, map, pdoMapRecord);

                // A map marked as disabled keeps the invalid bit written by DisablePdo, so its new
                // parameters are loaded but the PDO stays off.
                if (map.IsEnabled)
                {
                    EnablePdo(node, map, pdoCommRecord);
                }

                // Runs last and regardless of IsEnabled, writing the mapped-entry count back so
                // the mapping is valid again.
                EnableMapping(node, map, pdoMapRecord);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="map"></param>
        /// <param name="pdoCommRecord"></param>
        private void DisablePdo(IDS301Device node, PdoMap map, RecordObject pdoCommRecord)
        {
            EnablePdoImpl(node, map, pdoCommRecord, false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="map"></param>
        /// <param name="pdoCommRecord"></param>
        private void EnablePdo(IDS301Device node, PdoMap map, RecordObject pdoCommRecord)
        {
            EnablePdoImpl(node, map, pdoCommRecord, true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="map"></param>
        /// <param name="pdoCommRecord"></param>
        /// <param name="enable"></param>
        private void EnablePdoImpl(IDS301Device node, PdoMap map, RecordObject pdoCommRecord, bool enable)
        {
            // Subindex 1 of the communication record is the COB-ID. Its write permission and value
            // decide whether the enable state is touched at all.
            VarObject varObj = pdoCommRecord[0x01];

            // Check if Write is Supported
            if (DoesVarRequireConfiguration(varObj))
            {
                // The value written comes from the map. The dictionary entry's ParameterValue
                // serves only as the gate above.
                uint cobId = map.CobId;

                // Bit 31 marks the PDO invalid: a COB-ID of 0x181 is written as 0x80000181 to
                // disable it and as 0x181 to enable it.
                if (!enable)
                    cobId = (cobId | (Convert.ToUInt32(1) << 31));

                try
                {
                    // BitConverter yields four bytes in the machine's byte order. That order is
                    // little-endian on the usual platforms, which matches CANopen there.
                    node.SdoWrite(pdoCommRecord.Index, 0x01, BitConverter.GetBytes(cobId));
                }
                catch (SdoException ex)
                {
                    string msg = string.Format(CultureInfo.InvariantCulture,
                        "Configuration error setting enabled state of pdo [{0}] to {1}.{2}{3}", 
                        pdoCommRecord.Index.ToString("X"), enable, Environment.NewLine, ex.Message);

                    ConfigurationException exception = new ConfigurationException(msg, ex);
                    OnConfigurationErrorEvent(new ConfigurationErrorEventArgs(exception));
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="map"></param>
        /// <param name="pdoMapRecord"></param>
        private void DisableMapping(IDS301Device node, PdoMap map, RecordObject pdoMapRecord)
        {
            EnableMappingImpl(node, map, pdoMapRecord, false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="map"></param>
        /// <param name="pdoMapRecord"></param>
        private void EnableMapping(IDS301Device node, PdoMap map, RecordObject pdoMapRecord)
        {
            EnableMappingImpl(node, map, pdoMapRecord, true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="map"></param>
        /// <param name="pdoMapRecord"></param>
        /// <param name="enable"></param>
        private void EnableMappingImpl(IDS301Device node, PdoMap map, RecordObject pdoMapRecord, bool enable)
        {
            // Subindex 0 of the mapping record holds the number of mapped entries, and writing it
            // is what switches the mapping off and on.
            VarObject varObj = pdoMapRecord[0x00];

            // Both the record and its subindex 0 must be writable for the count to be touched.
            if (CheckPdoRecordConfiguration(pdoMapRecord) && DoesVarRequireConfiguration(varObj))
            {
                byte[] data;
                if (enable)
                {
                    // The restored count is read from the dictionary record at
                    // map.MappingRecordIndex, not from pdoMapRecord, and is converted to a single
                    // byte.
                    string ss = node.Dictionary.RecordObjects[map.MappingRecordIndex][0].ParameterValue;
                    data = new byte[] { DictionaryEntryConverter.ParseByte(ss) };
                }
                else
                {
                    // A zero count keeps the mapping disabled while its entries are rewritten.
                    data = new byte[1];
                }

                try
                {
                    node.SdoWrite(pdoMapRecord.Index, 0x00, data);
                }
                catch (SdoException ex)
                {
                    string msg = string.Format(CultureInfo.InvariantCulture,
                         "Configuration error setting mapping of pdo [{0}] to {1}.{2}{3}",
                         pdoMapRecord.Index.ToString("X"), enable, Environment.NewLine, ex.Message);

                    ConfigurationException exception = new ConfigurationException(msg, ex);
                    OnConfigurationErrorEvent(new ConfigurationErrorEventArgs(exception));
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="pdoCommRecord"></param>
        private void SetPdoCommParameters(IDS301Device node, RecordObject pdoCommRecord)
        {
            //Start with subindex 2 since sub 1 is the cob id
            for (byte i = 2; i <= pdoCommRecord.LargestSubIndex; i++)
            {
                // Subindexes with no dictionary entry are skipped, so the record may have gaps.
                // Subindex 1 is left to EnablePdoImpl.
                VarObject varObj = pdoCommRecord[i];

                if(varObj != null)
                {
                    ConfigureVar(node, varObj);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="map"></param>
        /// <param name="pdoMapRecord"></param>
        private void SetPdoMapParameters(IDS301Device node, PdoMap map, RecordObject pdoMapRecord)
        {
            if (CheckPdoRecordConfiguration(pdoMapRecord))
            {
                int num = 0;
                // The count in subindex 0 decides how many entry subindexes are written. Subindex
                // 0 itself is written later, by EnableMapping.
                string numText = pdoMapRecord.SubElements[0].ParameterValue;

                if (numText.ToLower(CultureInfo.InvariantCulture).StartsWith("0x", StringComparison.Ordinal))
                {
                    string str = numText.Substring(2);
                    // Hex text after a 0x prefix is parsed invariantly. A failed parse leaves num
                    // at 0, and then no entries are written.
                    Int32.TryParse(str, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out num);
                }
                else
                {
                    Int32.TryParse(numText, out num);
                }

                // Example: a count of "0x02" writes subindexes 1 and 2. Entries beyond the count
                // are never sent, even if the record holds them.
                for (Byte i = 1; i <= num; i++)
                {
                    VarObject varObj = pdoMapRecord[i];
                    if (varObj != null)
                    {
                        ConfigureVar(node, varObj);
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        private static bool CheckPdoRecordConfiguration(RecordObject r)
        {
            bool ret = true;

            // This is the only condition checked: a record is configurable unless
            // RefuseWriteOnDownload is among its flags.
            if ((r.ObjFlags & ObjectFlags.RefuseWriteOnDownload) == ObjectFlags.RefuseWriteOnDownload)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private static bool DoesVarRequireConfiguration(VarObject v)
        {
            bool ret = true;

            // The checks run in order and the first match decides: the refuse flag, then an empty
            // value, then read-only access, then the store and restore objects.
            if ((v.ObjFlags & ObjectFlags.RefuseWriteOnDownload) == ObjectFlags.RefuseWriteOnDownload)
            {
                ret = false;
            }
            else if (v.ParameterValue == null || v.ParameterValue.Length == 0)
            {
                // An entry with no parameter value has nothing to send, so the device's current
                // setting is kept.
                ret = false;
            }
            else if (!v.IsWriteAllowed)
            {
                ret = false;
            }
            else if (v.Index == PredefinedObjectIndex.StoreParameters || v.Index == PredefinedObjectIndex.RestoreDefaultParameters)
            {
                // These two objects are never written as ordinary parameters; storing is left to
                // PerformStoreConfiguration at the end of ConfigureNode.
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private static bool DoesArrayRequireConfiguration(ArrayObject a)
        {
            bool ret = true;

            if ((a.ObjFlags & ObjectFlags.RefuseWriteOnDownload) == ObjectFlags.RefuseWriteOnDownload)
            {
                ret = false;
            }
            else if (ObjectDictionary.IsPdoRecordIndex(a.Index))
            {
                // PDO-related arrays are written by ConfigurePdo in its disable-then-enable order,
                // so writing them here would bypass that sequence.
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param>
        private void PerformStoreConfiguration(IDS301Device node)
        {
            // Runs only when the caller has enabled SaveParametersOnConfiguration and the device
            // reports store support.
            if (SaveParametersOnConfiguration &&
                node.CommunicationProfile.IsStoreParametersSupported)
            {
                int retryCount = 0;
                // At most two attempts are made.
                int maxRetry = 2;
                bool success = false;
                while (retryCount < maxRetry && !success)
                {
                    try
                    {
                        if (retryCount > 0)
                        {
                            // Only the second attempt waits, five seconds after the first one
                            // failed.
                            Thread.Sleep(5 * 1000); // delay another 5 seconds before attempting store parameters.
                        }
                        // The counter rises before the call, so the exception raised on failure
                        // carries the attempt number, 1 or 2.
                        ++retryCount;
                        node.CommunicationProfile.StoreParameters(StoreParameterType.All);
                        success = true;
                    }
                    catch (SdoException ex)
                    {
                        string msg = string.Format(CultureInfo.InvariantCulture,
                             "Error storing configuration.{0}{1}{2}",
                             Environment.NewLine, Environment.NewLine, ex.Message);

                        // A retry happens only if a ConfigurationError handler ignores this error.
                        // Otherwise OnConfigurationErrorEvent throws, and the first failure ends
                        // the node's configuration.
                        StoreConfigurationException exception = new StoreConfigurationException(msg, ex, retryCount);
                        OnConfigurationErrorEvent(new ConfigurationErrorEventArgs(exception));
                    }
                }
            }
        }
        #endregion

        #region Event Delegates
        private void OnConfigurationErrorEvent(ConfigurationErrorEventArgs e)
        {
            // Without any subscriber every error is thrown, so unattended configuration stops at
            // the first failed write.
            if (ConfigurationError != null)
            {
                ConfigurationError(this, e);

                // After the handlers return, the wrapped exception is thrown unless one of them
                // set IgnoreEvent; setting it lets the caller continue with the next entry.
                if (!e.IgnoreEvent)
                {
                    throw e.Exception;
                }
            }
            else
            {
                throw e.Exception;
            }
        }

        private void OnStatusMessageReporting(StatusMessageEventArgs e)
        {
            // Status messages are always logged at Info level, whether or not anyone subscribes.
            log.Info(e.Message);
            if (StatusMessage != null)
            {
                StatusMessage(this, e);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// 
        /// </summary>
        public bool SaveParametersOnConfiguration
        {
            // Read by PerformStoreConfiguration, and false unless set here.
            get { return saveParametersOnConfiguration; }
            set { saveParametersOnConfiguration = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool SupportVerifyConfigurationDateTime
        {
            // Gates both sides of the timestamp check: the comparison in
            // DoesNodeRequireConfiguration and ConfigureNode's write of the file time.
            get { return supportVerifyConfigurationDateTime; }
            set { supportVerifyConfigurationDateTime = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool VerifyArrayObjectExistanceBeforeConfiguration
        {
            // Decides what happens when reading an array's element count fails. True, the default,
            // reports the error and skips the array; false lets the raw SdoException escape.
            get { return verifyArrayObjectExistanceBeforeConfiguration; }
            set { verifyArrayObjectExistanceBeforeConfiguration = value; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Event raised when an error occurs while configuring a device.
        /// </summary>
        public event EventHandler<ConfigurationErrorEventArgs> ConfigurationError;

        /// <summary>
        /// Event handler called immediately before each configurable object
        /// is written to the device.
        /// </summary>
        public event EventHandler<ConfigureEntryEventArgs> ConfiguringEntry;

        /// <summary>
        /// 
        /// </summary>
        public event EventHandler<StatusMessageEventArgs> StatusMessage;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected void OnConfiguringEntry(ConfigureEntryEventArgs e)
        {
            // Called synchronously before each write, so a handler's Cancel takes effect for that
            // entry. With no subscriber, nothing is cancelled.
            if (ConfiguringEntry != null)
            {
                ConfiguringEntry(this, e);
            }
        }
        #endregion
        #endregion
    }
}
