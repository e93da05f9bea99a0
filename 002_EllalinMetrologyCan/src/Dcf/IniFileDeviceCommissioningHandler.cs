/*
 * Reads the DeviceComissioning section of an INI file into a DeviceCommissioning object, one
 * recognised key at a time. Every problem found is wrapped in a DcfException and passed through
 * OnDcfValidationEvent. Whether parsing goes on or the exception is thrown out of
 * GetDeviceCommissioning depends on whether ValidationEvent has subscribers and whether they set
 * IgnoreEvent.
 */
namespace Ellalin.Metrology.Can.Dcf
{
    using System;
    using Metrology.Common;
    using Metrology.Common.Logging;

    using Metrology.Can.Configuration;

    /// <summary>
    /// Handler to parse commissioning from ini file.
    /// </summary>
    public class IniFileDeviceCommissioningHandler
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(IniFileDeviceCommissioningHandler));

        /// <summary>
        /// With a subscriber attached, every report, warnings included, is thrown after the
        /// handlers run unless one of them sets IgnoreEvent on the arguments.
        /// </summary>
        public event EventHandler<DcfValidationEventArgs> ValidationEvent;

        /// <summary>
        /// Gets the device commissioning.
        /// </summary>
        /// <param name="iniFile">The ini file.</param>
        /// <returns></returns>
        public DeviceCommissioning GetDeviceCommissioning(IniFile iniFile)
        {
            var commissioning = new DeviceCommissioning();
            // The section is looked up under this exact spelling, with a single m, and the same
            // text is used in every message.
            const string DeviceComissioning = "DeviceComissioning";

            #region DeviceComissioning
            IniSection deviceCommision = iniFile.GetSection(DeviceComissioning, true);

            //check for mandatory sections.
            if (deviceCommision == null)
            {
                // A missing section is reported with Error severity, so with no subscriber this
                // throws. If a subscriber ignores it, the method returns a DeviceCommissioning
                // with nothing filled in.
                string message = string.Format("Section [{0}] not found.", DeviceComissioning);
                this.OnDcfValidationEvent(message, DeviceComissioning, DcfValidationError.MandatorySectionMissing);
            }

            if (deviceCommision != null)
            {
                // Held outside the loop so the catch block can name the key whose value failed to
                // parse.
                IniKey currentKey = new IniKey();
                try
                {
                    foreach (IniKey key in deviceCommision.Keys)
                    {
                        currentKey = key;
                        // Keys are matched after lowering their case, so NodeID and nodeid both
                        // set NodeId.
                        switch (key.Key.ToLower())
                        {
                            case "nodeid":
                                commissioning.NodeId = DictionaryEntryConverter.ParseByte(key.Value);
                                break;
                            case "nodename":
                                commissioning.NodeName = key.Value;
                                break;
                            case "baudrate":
                                commissioning.BaudRate = DictionaryEntryConverter.ParseUInt16(key.Value);
                                break;
                            case "netnumber":
                                commissioning.NetNumber = DictionaryEntryConverter.ParseUInt32(key.Value);
                                break;
                            case "networkname":
                                commissioning.NetworkName = key.Value;
                                break;
                            case "canopenmanager":
                                commissioning.CanOpenManager = DictionaryEntryConverter.ParseBool(key.Value);
                                break;
                            case "serialnumber":
                                commissioning.SerialNumber = DictionaryEntryConverter.ParseUInt32(key.Value);
                                break;
                            // Unrecognised keys are raised as warnings. Without subscribers these
                            // are only logged at debug level, and the loop continues.
                            default:
                                var message = string.Format("[GetDeviceCommissioning] section [{0}] contains unknown keyword ({1}).",
                                    DeviceComissioning, key.Key);
                                var exception = new DcfException(message, DcfValidationError.UnknownKeyword);
                                this.OnDcfValidationEvent(new DcfValidationEventArgs(exception, DcfValidationSeverity.Warning));
                                break;
                        }
                    }
                }
                catch (FormatException ex)
                {
                    // A FormatException ends the whole loop, so keys after the faulty one are not
                    // read even when a subscriber ignores this error.
                    string message = string.Format("[{0}].{1} entry contains a formatting error.", DeviceComissioning, currentKey.Key);
                    this.OnDcfValidationEvent(message, DeviceComissioning, DcfValidationError.InvalidKeyValue, ex);
                }
            }
            #endregion

            // Fields whose keys were absent or not reached keep whatever values a new
            // DeviceCommissioning starts with.
            return commissioning;
        }

        #region ValidationEventHandling

        /// <summary>
        /// Both string overloads build an Error-severity report; this one is used where there is no
        /// underlying exception to attach.
        /// </summary>
        private void OnDcfValidationEvent(string message, string section, DcfValidationError error)
        {
            var exception = new DcfException(message, section, error);
            var eventArgs = new DcfValidationEventArgs(exception, DcfValidationSeverity.Error);
            this.OnDcfValidationEvent(eventArgs);
        }

        private void OnDcfValidationEvent(string message, string section, DcfValidationError error, Exception innerException)
        {
            var exception = new DcfException(message, section, error, innerException);
            var eventArgs = new DcfValidationEventArgs(exception, DcfValidationSeverity.Error);
            this.OnDcfValidationEvent(eventArgs);
        }

        private void OnDcfValidationEvent(DcfValidationEventArgs e)
        {
            if (ValidationEvent != null)
            {
                ValidationEvent(this, e);
                if (!e.IgnoreEvent)
                    throw e.Exception;
            }
            else
            {
                //when not handling the event then only throw when severty is error.
                if (e.Severity == DcfValidationSeverity.Error)
                    throw e.Exception;
                else
                {
                    // Without subscribers, non-error reports are only written to the debug log and
                    // never stop parsing.
                    if (log.IsDebugEnabled)
                        log.Debug(e.Exception.Message);
                }
            }
        }
        #endregion
    }
}
