using System;
using System.Diagnostics;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Can.Dcf
{
    /// <summary>
    /// Class for extraction and validation of the Comments section of a DCF file.
    /// </summary>
    public class IniFileCommentHandler
    {
        readonly static ILog log =
            LogManager.GetLogger(typeof(IniFileDeviceCommissioningHandler));

        #region Public Interface

        public string[] GetComment(IniFile iniFile)
        {
            string[] lines = new string[0];
            IniSection commentSec = iniFile.GetSection("Comments");
            if (commentSec == null)
            {
                return lines; // empty comment
            }
            IniKeyCollection keyList = commentSec.Keys;
            if (keyList.Count == 0)
            {
                return lines; // empty comment
            }
            IniKey key = keyList[0];
            if (key.Key != "Lines")
            {
                OnDcfValidationEvent("Comments section contains an invalid key.", "Comments", DcfValidationError.InvalidKeyword);
            }
            uint numLines = DictionaryEntryConverter.ParseUInt32(key.Value);
            uint availableLines = (uint)(keyList.Count - 1);
            if (numLines > availableLines)
            {
                OnDcfValidationEvent("Comments section has invalid number of lines.", "Comments", DcfValidationError.SectionMissingEntries);
                numLines = availableLines;
            }
            lines = new string[numLines];
            try
            {
                for (uint i = 1; i <= numLines; i++)
                {
                    key = keyList[(int)i];
                    lines[i - 1] = key.Value;
                }
            }
            catch (ArgumentNullException x)
            {
                OnDcfValidationEvent("Comments section is invalid.", "Comments", DcfValidationError.Generic, x);
            }
            return lines;
        }

        #endregion

        #region Event handling

        private EventHandler<DcfValidationEventArgs> validationEventHandlers;

        private void OnDcfValidationEvent(string message, string section, DcfValidationError error)
        {
            DcfException x = new DcfException(message, section, error);
            DcfValidationEventArgs arg = new DcfValidationEventArgs(x, DcfValidationSeverity.Error);
            OnDcfValidationEvent(arg);
        }

        private void OnDcfValidationEvent(string message, string section,
                                          DcfValidationError error, Exception innerException)
        {
            DcfException x = new DcfException(message, section, error, innerException);
            DcfValidationEventArgs arg = new DcfValidationEventArgs(x, DcfValidationSeverity.Error);
            OnDcfValidationEvent(arg);
        }

        private void OnDcfValidationEvent(DcfValidationEventArgs e)
        {
            if (validationEventHandlers != null)
            {
                validationEventHandlers(this, e);
                if (!e.IgnoreEvent)
                {
                    throw e.Exception;
                }
            }
            else
            {
                if (e.Severity == DcfValidationSeverity.Error)
                {
                    throw e.Exception;
                }
                else if (log.IsDebugEnabled)
                {
                    log.Debug(e.Exception.Message);
                }
            }
        }

        /// <summary>
        /// Notifies the handlers that a validation event has occurred.
        /// </summary>
        /// <remarks>
        /// These events are either errors or warnings. The errors are generated when the object
        /// dictionary encounters values that are outside the specified valid range.  These 
        /// exceptions are thrown by default when the event is not handled.
        /// If the handler sets DcfValidationEventArgs.IgnoreEvent to true, the validation of the 
        /// entry is bypassed and no exception is thrown.
        /// Warning events are generated when the values in the object dictionary may contain errors
        /// but not be outside of the specified valid (mandatory) range.
        /// Warnings are set as the default events where it is not possible to discern between
        /// warnings and errors.
        /// </remarks>
        public event EventHandler<DcfValidationEventArgs> ValidationEvent
        {
            add
            {
                EventHandler<DcfValidationEventArgs> n1hce1, n1hce2; // original and modified handlercollections
                n1hce1 = this.validationEventHandlers;
                do
                {
                    n1hce2 = n1hce1;
                    EventHandler<DcfValidationEventArgs> n1hce3 = (EventHandler<DcfValidationEventArgs>)Delegate.Combine(n1hce2, value);
                    n1hce1 = Interlocked.CompareExchange<EventHandler<DcfValidationEventArgs>>(ref validationEventHandlers, n1hce3, n1hce2);
                } while (n1hce1 != n1hce2);
            }
            remove
            {
                EventHandler<DcfValidationEventArgs> n1hce1, n1hce2; // original and modified handlercollections
                n1hce1 = this.validationEventHandlers;
                do
                {
                    n1hce2 = n1hce1;
                    EventHandler<DcfValidationEventArgs> n1hce3 = (EventHandler<DcfValidationEventArgs>)Delegate.Remove(n1hce2, value);
                    n1hce1 = Interlocked.CompareExchange<EventHandler<DcfValidationEventArgs>>(ref validationEventHandlers, n1hce3, n1hce2);
                } while (n1hce1 != n1hce2);
            }
        }
        #endregion
    }
}
