#region Using Directives

using System;

using Ellalin.Metrology.Common;

#endregion

namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// Exposes a common set of members used by Ellalin interferometric encoder sensors.
	/// </summary>
	public interface IAnalogSensor
	{
		#region Public Properties

		/// <summary>
		/// Returns the sensors current measured value.
		/// </summary>
		/// <remarks>
		/// This may raise an exception if the sensor is not connected to a network node. It is 
		/// recommended calls to this property are surrounded by try..catch blocks that trap and
		/// recover gracefully.
		/// </remarks>
		double CurrentValue { get; }

		#endregion

		#region Events

		event EventHandler<DoubleValueEventArgs> ValueChanged;

		#endregion
	}
}
