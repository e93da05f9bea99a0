/*
 * Holds a double together with a Unit as a mutable value, and treats two pairs as equal only when
 * both the number and the unit match exactly. The == and != operators and Equals all use that
 * rule. The hash code comes from the text form, which is the number, a space and the unit's text.
 */
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Motion
{
	public struct NumberUnitPair
	{
		#region Constructors

		public NumberUnitPair(double number, Unit unit)
		{
			this.number = number;
			this.unit = unit;
		}

		#endregion Constructors

		#region Public Properties

		public double Number
		{
			get { return this.number; }
			set { this.number = value; }
		}

		public Unit Unit
		{
			get { return this.unit; }
			set { this.unit = value; }
		}

		#endregion Public Properties

		#region Public Methods

		public static bool operator ==(NumberUnitPair first, NumberUnitPair second)
		{
			return (first.Number == second.Number) && (first.Unit == second.Unit);
		}

		public static bool operator !=(NumberUnitPair first, NumberUnitPair second)
		{
			return !(first == second);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			// A boxed value of any other type returns false, even if it holds the same number.
			if (obj.GetType() != this.GetType())
				return false;

			NumberUnitPair noun = (NumberUnitPair) obj;
			return (this.number == noun.Number) && (this.unit == noun.Unit);
		}

		public override string ToString()
		{
			return string.Format("{0} {1}", this.number, this.unit);
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		#endregion Public Methods

		#region Private Members

		private double number;
		private Unit unit;

		#endregion Private Members
	}
}
