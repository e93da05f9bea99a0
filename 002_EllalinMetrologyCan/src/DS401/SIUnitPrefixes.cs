/*
 * Decimal prefixes stored in one byte as the power of ten. Non-negative powers 0 to 18 use the
 * byte directly, 0x00 to 0x12. Negative powers use the two's-complement byte, so casting to sbyte
 * gives the exponent: Milli, 0xFD, is -3 and Atto, 0xEE, is -18. Bytes 0x13 to 0xED have no name
 * here.
 */
namespace Ellalin.Metrology.Can.DS401
{
	/// <summary>
	///     This enumeration defines the all standard prefixes used to prepend
	///     a units of measure into multiples of, or accentuate the measure.
	/// </summary>
	public enum SIUnitPrefixes : byte
	{
		None = 0x00, // 10^0
		Deca = 0x01, // 10^1
		Hecto = 0x02, // 10^2
		Kilo = 0x03, // 10^3
		TenToTheFourth = 0x04, // 10^4
		TenToTheFifth = 0x05, // 10^5
		Mega = 0x06, // 10^6 
		TenToTheSeventh = 0x07, // 10^7 
		TenToTheEigth = 0x08, // 10^8 
		Giga = 0x09, // 10^9 
		TenToTheTenth = 0x0A, // 10^10 
		TenToTheEleventh = 0x0B, // 10^11 
		Tera = 0x0C, // 10^12 
		TenToTheThirteenth = 0x0D, // 10^13 
		TenToTheFourteenth = 0x0E, // 10^14 
		Peta = 0x0F, // 10^15 
		TenToTheSixteenth = 0x10, // 10^16 
		TenToTheSeventeenth = 0x11, // 10^17
		Exa = 0x12, // 10^18

		Atto = 0xEE, // 10^-18
		TenToTheMinusSeventeenth = 0xEF, // 10^-17 
		TenToTheMinusSixteenth = 0xF0, // 10^-16 
		Femto = 0xF1, // 10^-15 
		TenToTheMinusFourteenth = 0xF2, // 10^-14 
		TenToTheMinusThirteenth = 0xF3, // 10^-13 
		Pico = 0xF4, // 10^-12 
		TenToTheMinusEleventh = 0xF5, // 10^-11 
		TenToTheMinusTenth = 0xF6, // 10^-10
		Nano = 0xF7, // 10^-9 
		TenToTheMinusEigth = 0xF8, // 10^-8 
		TenToTheMinusSeventh = 0xF9, // 10^-7 
		Micro = 0xFA, // 10^-6 
		TenToTheMinusFifth = 0xFB, // 10^-5 
		TenToTheMinusFourth = 0xFC, // 10^-4 
		Milli = 0xFD, // 10^-3 
		Centi = 0xFE, // 10^-2 
		Deci = 0xFF, // 10^-1
	}
}
