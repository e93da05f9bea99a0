/*
 * Switches the pendant joysticks on or off for all axes through the controller channel and keeps
 * the per-axis enabled flags in step. Setting IsEnabled writes ENABLE_ALL_JOYSTICKS or
 * DISABLE_ALL_JOYSTICKS, polls until the controller clears the busy element, and then reads a
 * bitmask of the axes that did not switch. On success every axis flag is updated and EnableChanged
 * fires. On failure the failed axes are gathered into a PendentEnableException and no flags
 * change. Initialize sets only the axis flags from the constructor option.
 */
using System;
using System.Globalization;
using System.Threading;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Acs
{
    public class AcsPendent : IPendent, IDisposable
    {
        public AcsPendent(AcsMotionController controller, PendentAxisCollection axes, bool enabledOnInitialize)
        {
            this.axes = axes;
            this.controller = controller;
            this.enabledOnInitialize = enabledOnInitialize;
        }

        #region IPendent Members

        public PendentAxisCollection Axes
        {
            get { return axes; }
        }

        public PendentButtonCollection Buttons
        {
            get { return new PendentButtonCollection(); }
        }

        public bool IsEnabled
        {
            get
            {
                // If at least one axis is enabled, the pendent is enabled.
                foreach (AcsPendentAxis pendentAxis in Axes)
                {
                    if (pendentAxis.IsEnabled)
                        return true;
                }

                return false;
            }
            set
            {
if (log.IsDebugEnabled) log.Debug("Getting ACS controller");
                // The current state is derived from the axis flags, and any single enabled axis
                // makes it true. A request equal to that state does nothing, so with mixed flags,
                // setting true is skipped.
                bool oldValue = IsEnabled;

                if (oldValue != value)
                {
                    var channel = controller.Channel;
                    int none = channel.ACSC_NONE;

                    // Request the ENABLE_ALL_JOYSTICKS or DISABLE_ALL_JOYSTICKS function.
                    string function = value ? "ENABLE_ALL_JOYSTICKS" : "DISABLE_ALL_JOYSTICKS";
if (log.IsDebugEnabled) log.Debug("Writing \"" + function + "(0)\" to 1");
                    // Writes the value 1 into element 0 of the named variable. ACSC_NONE fills the
                    // unused buffer and second-index arguments.
                    channel.WriteVariable(
                        1,
                        function,
                        none,
                        0,
                        0,
                        none,
                        none);
                    
                    // Wait until the function is done.
                    bool functionDone = false;
                    for (int i = 0; i < 200; ++i)
                    {
if (log.IsDebugEnabled) log.DebugFormat("Waiting for \"{0}(0)\" to be done: {1}", function, i.ToString(CultureInfo.CurrentCulture));
                        // Polls up to 200 times with 50 ms sleeps, which is roughly 10 seconds. If
                        // element 0 never reaches 0, the loop ends and every axis is reported as
                        // not switched.
                        int isFunctionExecutingBits = AcsChannelUtils.ReadInt32(channel, function, 0);
                        if (isFunctionExecutingBits == 0)
                        {
                            functionDone = true;
                            break;
                        }

                        Thread.Sleep(50);
                    }

                    if (!functionDone)
                        throw new PendentEnableException(value, axes);

                    // Check which axes were not enabled or disabled.
if (log.IsDebugEnabled) log.Debug("Reading \"" + function + "(1)\"");
                    // Element 1 holds one bit per axis that did not switch, and bit n maps to
                    // axes[n].
                    int notSwitchedAxisBits = AcsChannelUtils.ReadInt32(channel, function, 1);

                    string enableOrDisable = value ? "Enable" : "Disable";
                    if (notSwitchedAxisBits == 0)
                    {
                        // All axes successfully enabled or disabled.
if (log.IsDebugEnabled) log.Debug(enableOrDisable + " all joysticks successful");

                        // The flags change only after the controller reports full success.
                        foreach (AcsPendentAxis axis in Axes)
                        {
                            axis.IsEnabled = value;
                        }
                    }
                    else
                    {
                        // Malfunction. 
if (log.IsDebugEnabled) log.DebugFormat("{0} all joysticks failed: axes=0x{1}", enableOrDisable, notSwitchedAxisBits.ToString("X"));

                        PendentAxisCollection axesMoving = new PendentAxisCollection();
                        // Example: a result of 0x5 (binary 101) adds axes[0] and axes[2]. The loop
                        // stops once shifting leaves no set bits.
                        int axisBit = 0;
                        for (; notSwitchedAxisBits != 0; notSwitchedAxisBits >>= 1)
                        {
                            if ((notSwitchedAxisBits & 1) == 1)
                            {
if (log.IsDebugEnabled) log.DebugFormat("Axis #{0} is moving", axisBit.ToString(CultureInfo.CurrentCulture));
                                axesMoving.Add(axes[axisBit]);
                            }

                            ++axisBit;
                        }

                        // The throw happens before EnableChanged, so listeners hear only of full
                        // successes.
                        throw new PendentEnableException(value, axesMoving);
                    }
                    
                    // !value equals oldValue here, because the two are known to differ.
                    var e = new ValueChangedEventArgs<bool>(!value, value);
                    OnEnableChanged(e);
                }
            }
        }

        public bool IsInitialized
        {
            get { return true; }
        }

        public bool EnabledOnInitialize
        {
            get { return enabledOnInitialize; }
        }

        public void Initialize()
        {
            // Enable the joystick for each axis.
            foreach (AcsPendentAxis axis in Axes)
            {
                // EnableChanged is not raised here, even though the flags may change.
                axis.IsEnabled = enabledOnInitialize;
            }
        }

        public event EventHandler<ValueChangedEventArgs<bool>> EnableChanged;

        #endregion

        protected void OnEnableChanged(ValueChangedEventArgs<bool> e)
        {
            if (EnableChanged != null)
            {
                EnableChanged(this, e);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        protected virtual void Dispose(bool disposeManaged)
        {

        }

        #endregion IDisposable Members

        private readonly PendentAxisCollection axes;
        private readonly AcsMotionController controller;
        private readonly bool enabledOnInitialize;

        private static readonly ILog log = LogManager.GetLogger(typeof(AcsPendent));
    }
}
