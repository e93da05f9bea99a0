using System;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Hardware
{
	/// <summary>
	/// An object that implements this interface represents a simple analog sensor.
	/// </summary>
	public interface IAnalogSensor : Ellalin.Metrology.Instrument.Interfaces.Component.IHardwareDevice
	{
		/// <summary>
		/// Returns the human readable name of this sensor.
		/// </summary>

		string SensorName{get;}
		
		/// <summary>
		/// Returns true if the sensor's power is on, false otherwise.
		/// </summary>
		bool IsSensorEnabled{get;}
		
		/// <summary>
		/// Enables the sensor and returns true if successful, false otherwise.
		/// </summary>
		bool EnableSensor();
		
		/// <summary>
		/// Disables the sensor and returns true if successful, false otherwise.
		/// </summary>
		bool DisableSensor();
		
		/// <summary>
		/// This event will be raised when the sensor value has been changed.
		/// </summary>
		event EventHandler<UnitNumberEventArgs> SensorValueChanged;

        /// <summary>
        /// send command to get most recent reading of the sensor
        /// </summary>
        void UpdateSensorReading();

		/// <summary>
		/// Returns the current value of the sensor in the specified units,
        /// typically uW.
		/// </summary>
        double GetSensorReading(Unit units);

	}
}
