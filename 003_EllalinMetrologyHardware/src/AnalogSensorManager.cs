/*
 * Holds one optional system sensor plus a keyed set of further analog sensors, and forwards
 * queries, readings, lifecycle calls and change-event subscriptions to them. Subclasses fill this
 * state through the protected SysSensor setter and the Sensors dictionary, so both must be
 * populated before callers use the public members. Each per-sensor method looks the sensor up by
 * its string ID and returns a neutral value (null, false or NaN) when it is absent. The five
 * aggregate lifecycle methods call the system-sensor variant first and then every keyed sensor,
 * and report true when any step failed.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Hardware
{
    public abstract class AnalogSensorManager
    {
        /// <summary>
        /// Keyed by sensor ID with the default case-sensitive string comparer; a null ID makes
        /// every ContainsKey lookup below throw ArgumentNullException.
        /// </summary>
        private Dictionary<string, IAnalogSensor> sensors = new Dictionary<string, IAnalogSensor>();
        private static readonly ILog log = LogManager.GetLogger(typeof(AnalogSensorManager));
        /// <summary>
        /// May stay null; every member that touches it checks for null first and falls back to
        /// null, false or NaN.
        /// </summary>
        private IAnalogSensor sysSensor;

        protected AnalogSensorManager()
        {
        }

        public string SystemSensorName
        {
            get
            {
                if (sysSensor != null)
                {
                    return sysSensor.SensorName;
                }

                return null;
            }
        }

        public bool IsSystemSensorInitialized
        {
            get
            {
                if (sysSensor == null)
                {
                    return false;
                }

                return sysSensor.IsInitialized;
            }
        }

        /// <summary>
        /// True merely because a system sensor object is set, whether or not it is initialized or
        /// enabled.
        /// </summary>
        public bool IsSystemSensorConfigured
        {
            get
            {
                if (sysSensor == null)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsSystemSensorEnabled
        {
            get
            {
                if (sysSensor == null)
                {
                    return false;
                }

                return sysSensor.IsSensorEnabled;
            }
        }

        public IAnalogSensor SystemSensor
        {
            get
            { return sysSensor; }
        }

        protected IAnalogSensor SysSensor
        {
            get
            {
                return sysSensor;
            }
            set
            {
                sysSensor = value;
            }
        }

        /// <summary>
        /// Hands subclasses the live dictionary, so entries they add are seen by every lookup here.
        /// </summary>
        protected Dictionary<string, IAnalogSensor> Sensors
        {
            get
            {
                return sensors;
            }
        }

        /// <summary>
        /// Returns null for an unknown ID, so callers must check the result before using it.
        /// </summary>
        public IAnalogSensor GetSensor(string sensorId)
        {
            if (sensors.ContainsKey(sensorId))
            {
                return sensors[sensorId];
            }

            return null;
        }

        /// <summary>
        /// NaN signals the missing sensor instead of an exception, so arithmetic on the result
        /// silently yields NaN; test it with double.IsNaN.
        /// </summary>
        public double GetCurrentSystemSensorReading(Unit units)
        {
            if (sysSensor != null)
            {
                return sysSensor.GetSensorReading(units);
            }
            else
            {
                log.Error("Can not report system sensor reading, the system sensor is not configured.");
                return Double.NaN;
            }
        }

        public double GetCurrentReadingForSensor(string sensorId, Unit units)
        {
            if (sensors.ContainsKey(sensorId))
            {
                return sensors[sensorId].GetSensorReading(units);
            }

            log.ErrorFormat("Can not report the current reading for the sensor {0} because there is no sensor in the system with that ID.", sensorId);
            return Double.NaN;
        }

        public bool IsSensorInitialized(string sensorId)
        {
            if (sensors.ContainsKey(sensorId))
            {
                return sensors[sensorId].IsInitialized;
            }

            return false;
        }

        /// <summary>
        /// Presence in the dictionary is the whole test; no state of the sensor is consulted.
        /// </summary>
        public bool IsSensorConfigured(string sensorId)
        {
            if (sensors.ContainsKey(sensorId))
            {
                return true;
            }

            return false;
        }

        public bool IsSensorEnabled(string sensorId)
        {
            if (sensors.ContainsKey(sensorId))
            {
                return sensors[sensorId].IsSensorEnabled;
            }

            return false;
        }

        public bool EnableSystemSensor()
        {
            if (sysSensor != null)
            {
                return sysSensor.EnableSensor();
            }

            return false;
        }

        public bool EnableSensor(string sensorId)
        {
            if (sensors.ContainsKey(sensorId))
            {
                return sensors[sensorId].EnableSensor();
            }

            return false;
        }

        /// <summary>
        /// Unlike the per-sensor methods, true here means at least one enable failed. Every sensor
        /// is still tried after a failure, and a missing system sensor alone makes the result true;
        /// for example, no system sensor plus two keyed sensors that both enable gives true.
        /// </summary>
        public bool Enable()
        {
            bool problems = false;

            if (!EnableSystemSensor())
            {
                problems = true;
            }

            // Enumerates the live key collection, so the dictionary must not change while this
            // loop runs.
            foreach (string sensorId in sensors.Keys)
            {
                if (!EnableSensor(sensorId))
                {
                    problems = true;
                }
            }

            return problems;
        }

        public bool DisableSystemSensor()
        {
            if (sysSensor != null)
            {
                return sysSensor.DisableSensor();
            }

            return false;
        }

        public bool DisableSensor(string sensorId)
        {
            if (sensors.ContainsKey(sensorId))
            {
                return sensors[sensorId].DisableSensor();
            }

            return false;
        }

        /// <summary>
        /// Mirrors Enable: true means some disable failed, including the case where no system
        /// sensor is set.
        /// </summary>
        public bool Disable()
        {
            bool problems = false;

            if (!DisableSystemSensor())
            {
                problems = true;
            }

            foreach (string sensorId in sensors.Keys)
            {
                if (!DisableSensor(sensorId))
                {
                    problems = true;
                }
            }

            return problems;
        }

        /// <summary>
        /// Success is judged by re-reading IsInitialized after Initialize, not by anything the call
        /// returns.
        /// </summary>
        public bool InitializeSystemSensor()
        {
            if (sysSensor != null)
            {
                sysSensor.Initialize();
                return IsSystemSensorInitialized;
            }

            return false;
        }

        public bool InitializeSensor(string sensorId)
        {
            if (sensors.ContainsKey(sensorId))
            {
                sensors[sensorId].Initialize();
                return sensors[sensorId].IsInitialized;
            }
            return false;
        }

        /// <summary>
        /// Returns true when any initialization failed; all sensors are attempted regardless.
        /// </summary>
        public bool Initialize()
        {
            bool problems = false;

            if (!InitializeSystemSensor())
            {
                problems = true;
            }

            foreach (string sensorId in sensors.Keys)
            {
                if (!InitializeSensor(sensorId))
                {
                    problems = true;
                }
            }

            return problems;
        }

        /// <summary>
        /// A reset counts as successful only if the sensor reports itself initialized afterwards.
        /// </summary>
        public bool ResetSystemSensor()
        {
            if (sysSensor != null)
            {
                sysSensor.Reset();
                return sysSensor.IsInitialized;
            }

            return false;
        }

        public bool ResetSensor(string sensorId)
        {
            if (sensors.ContainsKey(sensorId))
            {
                sensors[sensorId].Reset();
                return sensors[sensorId].IsInitialized;
            }
            return false;
        }

        /// <summary>
        /// True when any reset left a sensor uninitialized or no system sensor is set.
        /// </summary>
        public bool Reset()
        {
            bool problems = false;

            if (!ResetSystemSensor())
            {
                problems = true;
            }

            foreach (string sensorId in sensors.Keys)
            {
                if (!ResetSensor(sensorId))
                {
                    problems = true;
                }
            }

            return problems;
        }

        /// <summary>
        /// Success means the device reports HardwareDeviceState.Stopped immediately after Shutdown
        /// returns.
        /// </summary>
        public bool ShutdownSystemSensor()
        {
            if (sysSensor != null)
            {
                sysSensor.Shutdown();
                return sysSensor.HardwareDeviceState == HardwareDeviceState.Stopped;
            }

            return false;
        }

        public bool ShutdownSensor(string sensorId)
        {
            if (sensors.ContainsKey(sensorId))
            {
                sensors[sensorId].Shutdown();
                return sensors[sensorId].HardwareDeviceState == HardwareDeviceState.Stopped;
            }
            return false;
        }

        /// <summary>
        /// True when any shutdown did not reach Stopped, or no system sensor is set.
        /// </summary>
        public bool Shutdown()
        {
            bool problems = false;

            if (!ShutdownSystemSensor())
            {
                problems = true;
            }

            foreach (string sensorId in sensors.Keys)
            {
                if (!ShutdownSensor(sensorId))
                {
                    problems = true;
                }
            }

            return problems;
        }

        #region Events
        /// <summary>
        /// Forwards handlers straight to the current system sensor. With no system sensor the
        /// handler is dropped, and a sensor assigned later through SysSensor does not receive
        /// earlier handlers, so subscribe only after configuration.
        /// </summary>
        public event EventHandler<UnitNumberEventArgs> SystemSensorValueChanged
        {
            add
            {
                if (sysSensor != null)
                {
                    sysSensor.SensorValueChanged += value;
                }
            }
            remove
            {
                if (sysSensor != null)
                {
                    sysSensor.SensorValueChanged -= value;
                }
            }
        }

        /// <summary>
        /// Returns false for an unknown ID, so the caller knows no handler was attached.
        /// </summary>
        public bool SubscribeToSensorValueChangedEvent(string sensorId, EventHandler<UnitNumberEventArgs> temperatureValueChangedEventHandler)
        {
            if (sensors.ContainsKey(sensorId))
            {
                sensors[sensorId].SensorValueChanged += temperatureValueChangedEventHandler;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unknown IDs are ignored silently, unlike the subscribe method, which reports them.
        /// </summary>
        public void UnsubscribeFromSensorValueChangedEvent(string sensorId, EventHandler<UnitNumberEventArgs> temperatureValueChangedEventHandler)
        {
            if (sensors.ContainsKey(sensorId))
            {
                sensors[sensorId].SensorValueChanged -= temperatureValueChangedEventHandler;
            }
        }
        #endregion
    }
}
