/*
 * Reads the [FileInfo] section of a parsed INI/DCF file into a FileInfo object, key by key.
 * Problems are reported through OnDcfValidationEvent: a missing section is an error and an unknown
 * key is a warning. With no ValidationEvent subscriber, errors throw their DcfException and
 * warnings are only logged at debug level. With a subscriber, every reported problem throws unless
 * the handler sets IgnoreEvent.
 */
namespace Ellalin.Metrology.Can.Dcf
{
    using System;

    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Collections;
    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Common.Logging;

    /// <summary>
    /// Has only a private constructor and no other members, so no instance can be created.
    /// </summary>
    public sealed class IniFileEdsPreProcessor
    {
        private IniFileEdsPreProcessor()
        {
        }
    }

    public class IniFileFileInfoHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(IniFileFileInfoHandler));

        public FileInfo GetFileInfo(IniFile iniFile)
        {
            // Any field whose key is absent from the section keeps the default of a new FileInfo.
            FileInfo FileInfo = new FileInfo();

            IniSection FileInfoEntries = iniFile.GetSection("FileInfo", true);
            // This is reported as an error. Execution continues past it only when a subscriber
            // sets IgnoreEvent, and then the empty FileInfo is returned.
            if (FileInfoEntries == null)
            {
                string msg = String.Format("Section [{0}] not found.", "FileInfo");
                OnDcfValidationEvent(msg, "FileInfo",
                    DcfValidationError.MandatorySectionMissing);
            }

            if (FileInfoEntries != null)
            {
                IniKeyCollection keyLines = FileInfoEntries.Keys;
                foreach (IniKey s in keyLines)
                {
                    // Keys are lowered before matching, so FileName and FILENAME reach the same
                    // case. A repeated key overwrites the earlier value.
                    switch (s.Key.ToLower())
                    {
                        case "filename":
                            FileInfo.FileName = s.Value;
                            break;

                        case "fileversion":
                            // Version and revision go through ParseByte, so they must fit in a
                            // byte. The other keys are copied as raw text.
                            FileInfo.FileVersion = DictionaryEntryConverter.ParseByte(s.Value);
                            break;

                        case "filerevision":
                            FileInfo.FileRevision = DictionaryEntryConverter.ParseByte(s.Value);
                            break;

                        case "edsversion":
                            FileInfo.EdsVersion = s.Value;
                            break;

                        case "description":
                            FileInfo.Description = s.Value;
                            break;

                        case "creationtime":
                            FileInfo.CreationTime = s.Value;
                            break;

                        case "creationdate":
                            FileInfo.CreationDate = s.Value;
                            break;

                        case "createdby":
                            FileInfo.CreatedBy = s.Value;
                            break;

                        case "modificationtime":
                            FileInfo.ModificationTime = s.Value;
                            break;

                        case "modificationdate":
                            FileInfo.ModificationDate = s.Value;
                            break;

                        case "modifiedby":
                            FileInfo.ModifiedBy = s.Value;
                            break;

                        case "lasteds":
                            FileInfo.LastEds = s.Value;
                            break;

                        default:
                            // Unknown keys are warnings, so without a subscriber they are logged
                            // and parsing goes on with the next key.
                            string msg = string.Format("[GetFileInfo] section [FileInfo] contains unknown keyword ({0}).", s.Key);
                            DcfException de = new DcfException(msg, DcfValidationError.UnknownKeyword);
                            OnDcfValidationEvent(new DcfValidationEventArgs(de, DcfValidationSeverity.Warning));
                            break;
                    }
                }
            }
            return FileInfo;
        }

        public event EventHandler<DcfValidationEventArgs> ValidationEvent;

        private void OnDcfValidationEvent(string message, string section, DcfValidationError error)
        {
            DcfException dcfException = new DcfException(message, section, error);
            DcfValidationEventArgs args = new DcfValidationEventArgs(dcfException, DcfValidationSeverity.Error);
            OnDcfValidationEvent(args);
        }

        /// <summary>
        /// When a subscriber exists, it decides for both severities: unless it sets IgnoreEvent,
        /// the exception is thrown even for a warning. The throw happens after every handler has
        /// returned.
        /// </summary>
        private void OnDcfValidationEvent(DcfValidationEventArgs e)
        {
            if (this.ValidationEvent != null)
            {
                this.ValidationEvent(this, e);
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
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug(e.Exception.Message);
                    }
                }
            }
            return;
        }
    }
}
