/*
 * Fills an analog sensor manager with a system temperature sensor and with named temperature
 * sensors added by key.
 */
using System.Collections.Generic;

namespace Ellalin.Metrology.Hardware.TemperatureSensor {
    public class TemperatureSensorManager : AnalogSensorManager {
        public TemperatureSensorManager(ITemperatureSensor sysSensor, IDictionary<string, ITemperatureSensor> sensors) {
            this.SysSensor = sysSensor;
            // A null dictionary is skipped, leaving only the system sensor set.
            if (sensors != null) {
                foreach (string key in sensors.Keys) {
                    this.Sensors.Add(key, sensors[key]);
                }
            }
        }
    }
}
