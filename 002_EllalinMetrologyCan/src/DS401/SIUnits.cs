#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.DS401
{
	/// <summary>
	///     This enumeration defines the offically blessed SI measurement units.
	///     is also from the standard multiplier prefixes that may be prepended to these units
	///     to obtain multiples of and/or decimals of the base units expressed here.
	/// </summary>
	public enum SIUnits : byte
	{
		// Base Units
		None = 0x00,
		Meter = 0x01,
		Kilogram = 0x02,
		Second = 0x03,
		Ampere = 0x04,
		Kelvin = 0x05,
		Mole = 0x06,
		Candela = 0x07,
		Radian = 0x10,
		Steradian = 0x11,

		// Derrived Units
		Hertz = 0x20,
		Newton = 0x21,
		Pascal = 0x22,
		Joule = 0x23,
		Watt = 0x24,
		Coulomb = 0x25,
		Volt = 0x26,
		Farad = 0x27,
		Ohm = 0x28,
		Siemens = 0x29,
		Weber = 0x2A,
		Tesla = 0x2B,
		Henry = 0x2C,
		Celsius = 0x2D,
		Lumen = 0x2E,
		Lux = 0x2F,
		Becquerel = 0x30,
		Gray = 0x31,
		Sievert = 0x32,

		// Units Supported by SI
		Grade = 0x40,
		Degree = 0x41,
		MinuteAngle = 0x42,
		SecondAngle = 0x43,
		Liter = 0x44,
		Are = 0x45,
		Hectare = 0x46,
		Minute = 0x47,
		Hour = 0x48,
		Day = 0x49,
		Year = 0x4A,
		Gram = 0x4B,
		Tonne = 0x4C,
		Bar = 0x4E,
		Poise = 0x4F,
		Stokes = 0x50,
		ElectronVolt = 0x51,
		AtomicMassUnit = 0x52,
		AstronomicalUnit = 0x53,
		Parsec = 0x54,

		// Units formed from standard units or named SI units.
		MeterPerSecondSquared = 0x55,
		NewtonMeter = 0x56,
		SecondSquared = 0x57,
		MeterSquared = 0x58,
		CubicMeter = 0x59
	}
}
