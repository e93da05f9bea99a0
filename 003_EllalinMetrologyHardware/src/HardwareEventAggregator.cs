/*
 * Re-raises events from one InstrumentHardware's devices through a single set of events, so
 * listeners subscribe once whatever devices are present. The sources are the aperture and field
 * stop controllers, each light source's level controller, the ring spot device and the wands.
 * Listen attaches a handler to each device the hardware exposes, first detaching from any hardware
 * it was already watching. UnregisterEvents reads the same device properties again, detaches, and
 * forgets the hardware. Each handler forwards the original sender and arguments through
 * EventDispatcher.Fire. Wand presses are also split into per-button events.
 */
using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Hardware.Automation;
using Ellalin.Metrology.Hardware.LightSource;
using Ellalin.Metrology.Hardware.RingSpot;
using Ellalin.Metrology.Hardware.Wand;

namespace Ellalin.Metrology.Hardware
{
    public class HardwareEventAggregator
    {
        public event EventHandler ApertureStopChanged;
        public event EventHandler ApertureStopChanging;
        public event EventHandler FieldStopChanged;
        public event EventHandler FieldStopChanging;

        public event EventHandler<WandButtonPressedEventArgs> WandButtonPressed;
        public event EventHandler WandMeasureButtonPressed;
        public event EventHandler WandNextButtonPressed;
        public event EventHandler WandBackButtonPressed;
        public event EventHandler WandOkButtonPressed;
        public event EventHandler WandEscapeButtonPressed;

        public event EventHandler LightLevelChanging;
        public event EventHandler<DoubleValueChangedEventArgs> LightLevelChanged;

        public event EventHandler<RingSpotModeChangedEventArgs> RingSpotModeChanged;

        /// <summary>
        /// Hardware being listened to; null before Listen and after UnregisterEvents.
        /// </summary>
        private InstrumentHardware m_Hardware;

        public void Listen(InstrumentHardware hardware)
        {
            // A null argument is ignored, and any existing subscription stays in place.
            if (hardware == null)
            {
                return;
            }
            // Detaches from the previous hardware first, so old devices stop forwarding; calling
            // Listen twice on the same hardware therefore does not double the handlers.
            if (m_Hardware != null)
            {
                this.UnregisterEvents();
            }
            m_Hardware = hardware;
            if (this.Exists(m_Hardware.AutoApertureController))
            {
                IApertureController aperture = m_Hardware.AutoApertureController;
                aperture.ApertureChanging += this.AutoApertureController_ApertureChanging;
                aperture.ApertureChanged += this.AutoApertureController_ApertureChanged;
            }
            if (this.Exists(m_Hardware.AutoFieldStopController))
            {
                IFieldStopController fieldStop = m_Hardware.AutoFieldStopController;
                fieldStop.FieldStopChanged += this.AutoFieldStopController_FieldStopChanged;
                fieldStop.FieldStopChanging += this.AutoFieldStopController_FieldStopChanging;
            }
            // Light sources without a level controller are skipped.
            if (m_Hardware.LightSources.Count > 0)
            {
                foreach (LightSource.LightSource lightSource in m_Hardware.LightSources)
                {
                    if (lightSource.LightLevelController != null)
                    {
                        lightSource.LightLevelController.LightLevelChanging += this.LightLevelController_LightLevelChanging;
                        lightSource.LightLevelController.LightLevelChanged += this.LightLevelController_LightLevelChanged;
                    }
                }
            }
            if (this.Exists(m_Hardware.RingSpotDevice))
            {
                IRingSpot ringSpot = m_Hardware.RingSpotDevice;
                ringSpot.RingSpotModeChanged += this.RingSpotDevice_ModeChanged;
            }
            foreach (IWandDevice wand in m_Hardware.Wands)
            {
                // All wands share one handler; the sender tells them apart.
                wand.ButtonPressed += this.wand_ButtonPressed;
            }
        }

        public void UnregisterEvents()
        {
            if (m_Hardware == null)
            {
                return;
            }

            // Mirrors Listen's checks so each handler is removed from the same device it was added
            // to.
            if (this.Exists(m_Hardware.AutoApertureController))
            {
                IApertureController aperture = m_Hardware.AutoApertureController;
                aperture.ApertureChanging -= this.AutoApertureController_ApertureChanging;
                aperture.ApertureChanged -= this.AutoApertureController_ApertureChanged;
            }
            if (this.Exists(m_Hardware.AutoFieldStopController))
            {
                IFieldStopController fieldStop = m_Hardware.AutoFieldStopController;
                fieldStop.FieldStopChanged -= this.AutoFieldStopController_FieldStopChanged;
                fieldStop.FieldStopChanging -= this.AutoFieldStopController_FieldStopChanging;
            }
            if (m_Hardware.LightSources.Count > 0)
            {
                foreach (LightSource.LightSource lightSource in m_Hardware.LightSources)
                {
                    if (lightSource.LightLevelController != null)
                    {
                        lightSource.LightLevelController.LightLevelChanging -= this.LightLevelController_LightLevelChanging;
                        lightSource.LightLevelController.LightLevelChanged -= this.LightLevelController_LightLevelChanged;
                    }
                }
            }
            if (this.Exists(m_Hardware.RingSpotDevice))
            {
                IRingSpot ringSpot = m_Hardware.RingSpotDevice;
                ringSpot.RingSpotModeChanged -= this.RingSpotDevice_ModeChanged;
            }
            foreach (IWandDevice wand in m_Hardware.Wands)
            {
                wand.ButtonPressed -= this.wand_ButtonPressed;
            }
            // Cleared so that a second UnregisterEvents call returns early.
            m_Hardware = null;
        }

        private void AutoApertureController_ApertureChanged(object sender, EventArgs e)
        {
            EventDispatcher.Fire(this.ApertureStopChanged, sender, e);
        }

        private void AutoApertureController_ApertureChanging(object sender, EventArgs e)
        {
            EventDispatcher.Fire(this.ApertureStopChanging, sender, e);
        }

        private void AutoFieldStopController_FieldStopChanged(object sender, EventArgs e)
        {
            EventDispatcher.Fire(this.FieldStopChanged, sender, e);
        }

        private void AutoFieldStopController_FieldStopChanging(object sender, EventArgs e)
        {
            EventDispatcher.Fire(this.FieldStopChanging, sender, e);
        }

        private void LightLevelController_LightLevelChanging(object sender, EventArgs e)
        {
            EventDispatcher.Fire(this.LightLevelChanging, sender, e);
        }

        private void LightLevelController_LightLevelChanged(object sender, DoubleValueChangedEventArgs e)
        {
            EventDispatcher.Fire(this.LightLevelChanged, sender, e);
        }

        private void RingSpotDevice_ModeChanged(object sender, RingSpotModeChangedEventArgs e)
        {
            EventDispatcher.Fire(this.RingSpotModeChanged, sender, e);
        }

        private void wand_ButtonPressed(object sender, WandButtonPressedEventArgs e)
        {
            // The generic event always fires first with the original arguments; at most one
            // per-button event follows with EventArgs.Empty, and any other button raises only the
            // generic event.
            EventDispatcher.Fire(this.WandButtonPressed, sender, e);

            if (e.Button == WandButtons.Back)
            {
                EventDispatcher.Fire(this.WandBackButtonPressed, sender, EventArgs.Empty);
            }
            else if (e.Button == WandButtons.Escape)
            {
                EventDispatcher.Fire(this.WandEscapeButtonPressed, sender, EventArgs.Empty);
            }
            else if (e.Button == WandButtons.Measure)
            {
                EventDispatcher.Fire(this.WandMeasureButtonPressed, sender, EventArgs.Empty);
            }
            else if (e.Button == WandButtons.Next)
            {
                EventDispatcher.Fire(this.WandNextButtonPressed, sender, EventArgs.Empty);
            }
            else if (e.Button == WandButtons.OK)
            {
                EventDispatcher.Fire(this.WandOkButtonPressed, sender, EventArgs.Empty);
            }
        }

        private bool Exists(object obj)
        {
            // ReferenceEquals checks for null without using any overloaded == on the device types.
            return !ReferenceEquals(obj, null);
        }
    }
}
