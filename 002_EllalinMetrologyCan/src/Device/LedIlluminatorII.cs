/*
 * Extends an LED illuminator driver with four more object-dictionary registers: sync frequency,
 * vsync frequency, pulse integration count and pulse width. A static constructor builds the
 * register indexes once for all instances. Each time the device state is refreshed, the
 * pulse-width range is read from the dictionary entry's low and high limits, with 0.00 and 16.78
 * passed as parse defaults, before the base refresh runs. The getters and the setter hand the
 * register index to the base class's dictionary read and write helpers.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.ErrorHandling;


namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// Provides support for LED Illuminator in Candelabra
    /// </summary>
    [ActivationFactory("LedII", false)]
    public class LedIlluminatorII:LedIlluminatorI
    {
        #region Constants

        public const int CandelabraIIProductCode = 645010701;

        #endregion

        #region Private declarations

        private const string LedSyncFrequencyDisplayName = "Sync Frequency";
        private const string LedVsyncFrequencyDisplayName = "Vsync Frequency";
        private const string LedPulseIntegrationDisplayName = "Pulse Integration Count";
        private const string LedPulseWidthDisplayName = "Pulse Width";
        /// <summary>
        /// Parse defaults for the pulse-width range, used by MakeDeviceStateCurrent when reading
        /// the dictionary limits.
        /// </summary>
        private const double DefaultMinPulseWidth = 0.00;
        private const double DefaultMaxPulseWidth = 16.78;

        /// <summary>
        /// Per-instance range; both stay 0 until MakeDeviceStateCurrent has run at least once.
        /// </summary>
        private double minPulseWidth;
        private double maxPulseWidth;

        /// <summary>
        /// Instrumentation logging object
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(LedIlluminatorII));

        /// <summary>
        /// Static and shared by every instance; assigned once in the static constructor below.
        /// </summary>
        private static CanIndex LedSyncFrequencyRegisterIndex;

        private static CanIndex LedVsyncFrequencyRegisterIndex;

        private static CanIndex LedPulseIntegrationRegisterIndex;

        private static CanIndex LedPulseWidthRegisterIndex;

        #endregion
        #region Constructors
        [CLSCompliant(false)]
        public LedIlluminatorII(IDS301Device dev)
            : base(dev)
        {
            // Runs only after the base constructor has already been given dev.
            if (dev == null)
            {
                throw new ArgumentNullException("dev", "DS301Device is NullReferenceException");
            }
        }

        static LedIlluminatorII()
        {
            // object dictionary registers
            LedSyncFrequencyRegisterIndex = new CanIndex(0x2007, 0, true,
                                                      LedSyncFrequencyDisplayName);
            LedVsyncFrequencyRegisterIndex = new CanIndex(0x2008, 0, false,
                                                      LedVsyncFrequencyDisplayName);
            LedPulseIntegrationRegisterIndex = new CanIndex(0x2009, 0, false,
                                                      LedPulseIntegrationDisplayName);
            LedPulseWidthRegisterIndex = new CanIndex(0x2010, 0, false,
                                                      LedPulseWidthDisplayName);
        }
        #endregion
        #region Initialization
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            // Runs after base initialization so the dictionary is in place when the pulse-width
            // limits are read from it.
            MakeDeviceStateCurrent();
        }

        /// <summary>
        /// Method to fetch a value from the instrument and update local cache.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: "+NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }
            {
                float current;
                // The pulse-width register's dictionary entry holds the range as its LowLimit and
                // HighLimit values.
                VarObject var = var = Dictionary.VarObjects.GetVarObjectByIndex(LedPulseWidthRegisterIndex);
                // The double default is narrowed to float for the parse. The float result is then
                // widened back to double, so a default of 16.78 is stored as the nearest float
                // value rather than exactly 16.78.
                DictionaryEntryConverter.TryParseSingle(var.LowLimit, out current, 
                    Convert.ToSingle(DefaultMinPulseWidth));
                minPulseWidth = current;
                DictionaryEntryConverter.TryParseSingle(var.HighLimit, out current, 
                    Convert.ToSingle(DefaultMaxPulseWidth));
                maxPulseWidth = current;
            }

            // The limits are read before the base refresh runs.
            base.MakeDeviceStateCurrent();

        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the LED sync frequency in KHz.
        /// </summary>
        public double GetExternalSyncFrequency()
        {
            // The register is read as a float and widened to double on return.
            return GetDeviceDictionarySingle(LedSyncFrequencyRegisterIndex);
        }

        /// <summary>
        /// Gets the LED vsync frequency in KHz
        /// </summary>
        public double GetVsyncFrequency()
        {
            return GetDeviceDictionarySingle(LedVsyncFrequencyRegisterIndex);
        }

        /// <summary>
        /// Gets the pulse integration count
        /// </summary>
        [CLSCompliant(false)]
        public uint GetPulseIntegrationCount()
        {
            // Read as a 16-bit value and widened to uint, so the result lies between 0 and 65535.
            return GetDeviceDictionaryUInt16(LedPulseIntegrationRegisterIndex);
        }

        /// <summary>
        /// Gets the pulse width in ms
        /// </summary>
        public float GetPulseWidth()
        {
            return GetDeviceDictionarySingle(LedPulseWidthRegisterIndex);
        }

        /// <summary>
        /// Sets the pulse width in ms
        /// </summary>
        public void SetPulseWidth(float width)
        {
            // The width is written unchanged; this method does not compare it with MinPulseWidth
            // or MaxPulseWidth.
            SetDeviceDictionaryValue(LedPulseWidthRegisterIndex, width);
        }

        #endregion
        #region Verification
        protected override void VerifyDeviceConfiguration()
        {
            // Adds no checks of its own beyond the base verification.
            base.VerifyDeviceConfiguration();

        }
        #endregion

        #region Fields

        /// <summary>
        /// overridden in derived classes if they support this concept.
        /// Specifically, the LedIlluminatorII supports this concept.
        /// </summary>
        public override bool IsPulseIntegrationSupported { get { return true; } }

        /// <summary>
        /// Reported as true, alongside IsPulseIntegrationSupported, for this device type.
        /// </summary>
        public override bool IsPulseWidthSupported { get { return true; } }

        /// <summary>
        /// Returns the range cached by the last MakeDeviceStateCurrent call, not a fresh read from
        /// the device.
        /// </summary>
        public double MinPulseWidth
        {
            get { return minPulseWidth; }
        }
        public double MaxPulseWidth
        {
            get { return maxPulseWidth; }
        }

        #endregion
    }
}
