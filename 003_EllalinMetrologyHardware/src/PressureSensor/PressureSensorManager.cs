/*
 * Fills the base sensor manager with pressure sensors: a system sensor that may be null, and each
 * entry of the given dictionary copied into the base set; a null dictionary leaves that set empty.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.PressureSensor;

namespace Ellalin.Metrology.Hardware.PressureSensor
{
    public class PressureSensorManager : AnalogSensorManager
    {
        public PressureSensorManager(IPressureSensor sysSensor, IDictionary<string, IPressureSensor> sensors)
        {
            SysSensor = sysSensor;
            if (sensors != null)
            {
                foreach (string sensor in sensors.Keys)
                {
                    Sensors.Add(sensor, sensors[sensor]);
                }
            }
        }
    }
}
