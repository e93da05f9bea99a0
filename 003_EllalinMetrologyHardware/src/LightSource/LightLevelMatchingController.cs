/*
 * Converts a requested light level into a raw level through a linear gain and offset when matching
 * is enabled, and passes the request through unchanged when it is not. Each setter stores its
 * value only when it differs, then raises its own event followed by RawLightLevelChanged. That
 * second event is needed because the raw level is not stored but computed on every read from the
 * current enabled flag, gain, offset and request. The constructor only resolves where the matching
 * configuration file lives.
 */
using System;
using System.IO;

using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.LightSource
{
    public class LightLevelMatchingController
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LightLevelMatchingController));

        private bool enabled = false;
        private double gain;
        private double offset = 0;
        private double requestedLightLevel = 0;

        private string configFile;

        public LightLevelMatchingController(string configFile)
        {
            // The argument must not be null, because LastIndexOfAny is called on it next and would
            // throw a NullReferenceException.
            this.configFile = configFile;

            // All of these paths should be fully qualified and not have funky invalid characters in them
            if (this.configFile.LastIndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                // A path containing invalid path characters is discarded in favour of the default
                // file in the configuration folder, and the return skips the checks below.
                this.configFile = string.Format("{0}{1}{2}", SystemInfo.ConfigurationPath, Path.DirectorySeparatorChar, "LightLevelMatching.xml");
                return;
            }
            if (Path.GetFileName(this.configFile).LastIndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                this.configFile = string.Format("{0}{1}{2}", SystemInfo.ConfigurationPath, Path.DirectorySeparatorChar, "LightLevelMatching.xml");
                return;
            }
            // A valid relative name such as matching.xml becomes ConfigurationPath, a separator
            // and matching.xml; a rooted path is kept as given.
            if (!Path.IsPathRooted(this.configFile))
                this.configFile = string.Format("{0}{1}{2}", SystemInfo.ConfigurationPath, Path.DirectorySeparatorChar, this.configFile);
        }

        public string ConfigurationFile
        {
            get { return configFile; }
        }

        public bool IsEnabled
        {
            get { return enabled; }
            set
            {
                // Setting the same value again raises no events, and the same holds for all four
                // setters.
                if (enabled != value)
                {
                    enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        public double Gain
        {
            get { return gain; }
            set
            {
                if (gain != value)
                {
                    gain = value;
                    OnGainChanged();
                }
            }
        }

        public double Offset
        {
            get { return offset; }
            set
            {
                if (offset != value)
                {
                    offset = value;
                    OnOffsetChanged();
                }
            }
        }

        public double RequestedLightLevelPercent
        {
            get { return requestedLightLevel; }
            set
            {
                if (requestedLightLevel != value)
                {
                    requestedLightLevel = value;
                    OnRequestedLightLevelChanged();
                }
            }
        }

        public double RawLightLevelPercent
        {
            get
            {
                if (enabled)
                {
                    // Example: a request of 50 with gain 2 and offset 5 gives 50 / 2 - 5 = 20.
                    // Gain starts at 0, so it needs a nonzero value before enabling; with gain 0
                    // and a positive request the quotient is infinity and is clamped to 100.
                    double rawLightLevel = requestedLightLevel / gain - offset;

                    // Out-of-range results are logged as warnings and clamped to 0..100; a request
                    // of 10 with gain 1 and offset 20 gives -10, which is returned as 0.
                    if (rawLightLevel < 0)
                    {
                        log.WarnFormat("Matched light level ({0}) is less than 0.", rawLightLevel);
                        rawLightLevel = 0;
                    }

                    if (rawLightLevel > 100)
                    {
                        log.WarnFormat("Matched light level ({0}) is greater than 100.", rawLightLevel);
                        rawLightLevel = 100;
                    }

                    return rawLightLevel;
                }
                else
                {
                    // When matching is disabled the request is returned as it is, without
                    // clamping.
                    return requestedLightLevel;
                }
            }
        }

        public event EventHandler EnabledChanged;
        public event EventHandler GainChanged;
        public event EventHandler OffsetChanged;
        public event EventHandler RequestedLightLevelChanged;
        public event EventHandler RawLightLevelChanged;

        private void OnEnabledChanged()
        {
            if (EnabledChanged != null)
            {
                EnabledChanged(this, new EventArgs());
            }
            // RawLightLevelChanged follows every setter change, even when the raw value itself
            // stays the same, such as a gain change while matching is disabled.
            OnRawLightLevelChanged();
        }

        private void OnGainChanged()
        {
            if (GainChanged != null)
            {
                GainChanged(this, new EventArgs());
            }
            OnRawLightLevelChanged();
        }

        private void OnOffsetChanged()
        {
            if (OffsetChanged != null)
            {
                OffsetChanged(this, new EventArgs());
            }
            OnRawLightLevelChanged();
        }

        private void OnRequestedLightLevelChanged()
        {
            if (RequestedLightLevelChanged != null)
            {
                RequestedLightLevelChanged(this, new EventArgs());
            }
            OnRawLightLevelChanged();
        }

        private void OnRawLightLevelChanged()
        {
            if (RawLightLevelChanged != null)
                RawLightLevelChanged(this, new EventArgs());
        }
    }
}
