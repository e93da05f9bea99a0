/*
 * A wand device with a settable Enabled flag and a ButtonPressed event.
 */
using System;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Wand
{
    public interface IWandDevice : IHardwareDevice
    {
        bool Enabled { get; set; }

        event EventHandler<WandButtonPressedEventArgs> ButtonPressed;
    }   
}
