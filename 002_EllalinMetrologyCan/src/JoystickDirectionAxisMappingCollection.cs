/*
 * Provides a named, ordered list type for JoystickDirectionAxisMapping objects, adding nothing to
 * standard Collection<T> behaviour beyond a parameterless constructor.
 */
using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Can
{
    /// <summary>
    /// A collection of JoystickDirectionAxisMapping objects.
    /// </summary>
    public class JoystickDirectionAxisMappingCollection : Collection<Ellalin.Metrology.Can.Device.Joystick.JoystickDirectionAxisMapping>
    {
        #region Construction

        public JoystickDirectionAxisMappingCollection() : base()
        {
        }

        #endregion
    }
}
