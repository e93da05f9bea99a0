/*
 * Wraps a UnitNumber in a separately held display unit and a Changed event. The UnitNumber's
 * parameterless value is treated as being in its base unit. Reads convert that stored value into
 * the display unit through a converter built from the same unit manager, and writes convert the
 * other way, so callers see and set numbers in Unit. Every setter compares the old and new value
 * (and unit) first and raises Changed only when something differs. NaN marks an empty value and
 * passes through every conversion unchanged. The static add and subtract helpers either propagate
 * it (Exclusive) or treat it as absent (Inclusive).
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop
{
	/// <summary>
	/// Owns its UnitNumber and converter: disposing this object disposes both, including a
	/// UnitNumber that was passed to the constructor.
	/// </summary>
	[CLSCompliant(true)]
	public class UnitNumberWithEvents : ICloneable, IDisposable
	{
		/// <summary>
		/// Holds the number; its parameterless GetValue is read as a value in BaseUnit.
		/// </summary>
		private UnitNumber unitNumber;

		/// <summary>
		/// The unit in which GetValue() returns and SetValue(double) accepts numbers. It starts as
		/// the base unit and changes only through Unit, SetValueAndUnit or Clear.
		/// </summary>
		private Unit unit;

		/// <summary>
		/// Built from the unit manager's native manager, so it converts among the same units that
		/// IsUnitValid accepts.
		/// </summary>
		private UnitConverter converter;

		/// <summary>
		/// Backing delegate for Changed; it is modified only inside the synchronized event
		/// accessors.
		/// </summary>
		private EventHandler<UnitNumberEventArgs> changed;

		/// <summary>
		/// NaN marks empty. Emptiness is always tested with double.IsNaN rather than by comparing
		/// to this field, because NaN never equals itself.
		/// </summary>
		public static double EmptyValue = double.NaN;

		/// <summary>
		/// Reads the value in the display unit. Conversion skips NaN, so a value that is empty
		/// stays empty in every unit. The bool is returned as a single byte for native callers.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsEmptyValue(UnitNumberWithEvents value)
		{
			double num = value.GetValue();
			return double.IsNaN(num);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsEmptyValue(double value)
		{
			return double.IsNaN(value);
		}

		/// <summary>
		/// Creates a new UnitNumber from value and unitConverter. The display unit starts as that
		/// number's base unit, so GetValue() returns value unchanged.
		/// </summary>
		public unsafe UnitNumberWithEvents(UnitConverter unitConverter, double value)
		{
			if (unitConverter == null)
			{
				throw new ArgumentNullException("unitConverter");
			}
			UnitNumber unitNumber = new UnitNumber(value, unitConverter);
			this.unitNumber = unitNumber;
			this.unit = unitNumber.BaseUnit;
			UnitManager unitManager = this.unitNumber.UnitMngr;
			// The stored converter comes from the unit manager, not from unitConverter, and is
			// disposed with this object; the caller's unitConverter is not kept in a field here.
			this.converter = UnitConverter.MakeConverter(NativeMethods.GetUnitManager(unitManager.manager));
		}

		/// <summary>
		/// Wraps the given UnitNumber without copying it. Changes made here appear in that object,
		/// and Dispose disposes it.
		/// </summary>
		public unsafe UnitNumberWithEvents(UnitNumber unitNumber)
		{
			if (unitNumber == null)
			{
				throw new ArgumentNullException("unitNumber");
			}
			this.unitNumber = unitNumber;
			this.unit = unitNumber.BaseUnit;
			UnitManager unitManager = this.unitNumber.UnitMngr;
			this.converter = UnitConverter.MakeConverter(NativeMethods.GetUnitManager(unitManager.manager));
		}

		/// <summary>
		/// The fields are nulled after release, so a second call does nothing. After this, members
		/// that read unitNumber can no longer be used.
		/// </summary>
		private void ReleaseResources()
		{
			if (this.unitNumber != null)
			{
				this.unitNumber.Dispose();
				this.unitNumber = null;
				if (this.converter != null)
				{
					this.converter.Dispose();
				}
				this.converter = null;
			}
		}

		/// <summary>
		/// Copies the current value and display unit into a new instance; subscribers to Changed
		/// are not copied. The copy starts at 0.0 and is then moved by SetValueAndUnit, which
		/// raises Changed only on the copy, where no one is subscribed yet.
		/// </summary>
		public virtual object Clone()
		{
			UnitNumberWithEvents unitNumberWithEvents = new UnitNumberWithEvents(this.converter, 0.0);
			unitNumberWithEvents.SetValueAndUnit(this.GetValue(), this.unit);
			return unitNumberWithEvents;
		}

		/// <summary>
		/// Also resets the display unit to the base unit. Changed is raised unless the value was
		/// already empty in the base unit.
		/// </summary>
		public void Clear()
		{
			this.SetValueAndUnit(UnitNumberWithEvents.EmptyValue, this.unitNumber.BaseUnit);
		}

		public bool IsEmpty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				double value = this.GetValue();
				return double.IsNaN(value);
			}
		}

		/// <summary>
		/// Returns the value converted into inUnit and leaves the display unit as it is; an empty
		/// value comes back as NaN without conversion.
		/// </summary>
		public double GetValue(Unit inUnit)
		{
			if (!this.unitNumber.UnitMngr.IsUnitValid(inUnit))
			{
				throw new InvalidUnitException(inUnit, this.unitNumber.UnitMngr.ValidUnits);
			}
			double num = this.unitNumber.GetValue();
			Unit baseUnit = this.unitNumber.BaseUnit;
			UnitConverter unitConverter = this.converter;
			if (!double.IsNaN(num) && baseUnit != inUnit)
			{
				// Conversion always goes through the base unit: first into it, then out to the
				// target unit.
				num = unitConverter.ConvertFromBaseUnit(unitConverter.ConvertToBaseUnit(num, baseUnit), inUnit);
			}
			return num;
		}

		/// <summary>
		/// Example: if Unit equals the base unit, the stored number is returned as it is. Otherwise
		/// it is converted from the base unit to Unit.
		/// </summary>
		public double GetValue()
		{
			double value = this.unitNumber.GetValue();
			Unit unit = this.unit;
			Unit baseUnit = this.unitNumber.BaseUnit;
			UnitConverter unitConverter = this.converter;
			if (!double.IsNaN(value) && baseUnit != unit)
			{
				value = unitConverter.ConvertFromBaseUnit(unitConverter.ConvertToBaseUnit(value, baseUnit), unit);
			}
			return value;
		}

		/// <summary>
		/// Converts value from inUnit into the display unit, then stores it through
		/// SetValue(double). The display unit is kept, and Changed reports values in that unit.
		/// </summary>
		public void SetValue(double value, Unit inUnit)
		{
			if (!this.unitNumber.UnitMngr.IsUnitValid(inUnit))
			{
				throw new InvalidUnitException(inUnit, this.unitNumber.UnitMngr.ValidUnits);
			}
			Unit unit = this.unit;
			UnitConverter unitConverter = this.converter;
			double valueInDisplayUnit;
			if (double.IsNaN(value))
			{
				valueInDisplayUnit = value;
			}
			else if (inUnit == unit)
			{
				valueInDisplayUnit = value;
			}
			else
			{
				valueInDisplayUnit = unitConverter.ConvertFromBaseUnit(unitConverter.ConvertToBaseUnit(value, inUnit), unit);
			}
			this.SetValue(valueInDisplayUnit);
		}

		/// <summary>
		/// Takes value as being in the display unit, and raises Changed with the old and new values
		/// when they differ.
		/// </summary>
		public void SetValue(double value)
		{
			double oldValue = this.GetValue();
			// Treats empty-to-empty as unchanged. Without this check, NaN != NaN would be true and
			// clearing an empty value would raise Changed.
			if (double.IsNaN(oldValue) && double.IsNaN(value))
			{
				return;
			}
			if (oldValue != value)
			{
				// An empty value is stored without a unit because NaN needs no conversion.
				if (double.IsNaN(value))
				{
					this.unitNumber.SetValue(value);
				}
				else
				{
					this.unitNumber.SetValue(value, this.unit);
				}
				Unit unit = this.unit;
				UnitNumberEventArgs e = new UnitNumberEventArgs(oldValue, value, unit);
				this.OnChanged(e);
			}
		}

		public UnitConverter Converter
		{
			get
			{
				return this.converter;
			}
		}

		public UnitNumber InternalUnitNumber
		{
			get
			{
				return this.unitNumber;
			}
		}

		/// <summary>
		/// Changing the unit only changes how the stored number is read and written; the stored
		/// number itself is untouched.
		/// </summary>
		public Unit Unit
		{
			get
			{
				return this.unit;
			}
			// Setting a different valid unit raises Changed with the value in the old unit and the
			// same quantity converted into the new one. Setting the current unit does nothing.
			set
			{
				if (!this.unitNumber.UnitMngr.IsUnitValid(value))
				{
					throw new InvalidUnitException(value, this.unitNumber.UnitMngr.ValidUnits);
				}
				Unit unit = this.unit;
				if (unit != value)
				{
					double oldValue = this.GetValue();
					Unit oldUnit = this.unit;
					UnitConverter unitConverter = this.converter;
					double newValue;
					if (double.IsNaN(oldValue))
					{
						newValue = oldValue;
					}
					else if (oldUnit == value)
					{
						newValue = oldValue;
					}
					else
					{
						newValue = unitConverter.ConvertFromBaseUnit(unitConverter.ConvertToBaseUnit(oldValue, oldUnit), value);
					}
					// The field is set before the event fires, so handlers that call GetValue
					// already see the new unit.
					this.unit = value;
					UnitNumberEventArgs e = new UnitNumberEventArgs(oldValue, newValue, oldUnit, value);
					this.OnChanged(e);
				}
			}
		}

		public Unit[] ValidUnits
		{
			get
			{
				return this.unitNumber.UnitMngr.ValidUnits;
			}
		}

		/// <summary>
		/// Stores value in newUnit and makes newUnit the display unit in one step, raising a single
		/// Changed event.
		/// </summary>
		public void SetValueAndUnit(double value, Unit newUnit)
		{
			if (!this.unitNumber.UnitMngr.IsUnitValid(newUnit))
			{
				throw new InvalidUnitException(newUnit, this.unitNumber.UnitMngr.ValidUnits);
			}
			double oldValue = this.GetValue();
			Unit unit = this.unit;
			// Returns early when the value is empty before and after and the unit is unchanged;
			// the NaN comparison below cannot detect this case.
			if (double.IsNaN(oldValue) && double.IsNaN(value) && unit == newUnit)
			{
				return;
			}
			Unit unit2 = this.unit;
			UnitConverter unitConverter = this.converter;
			double oldValueInNewUnit;
			// Converts the current value into newUnit so it can be compared with the requested
			// value in the same unit.
			if (double.IsNaN(oldValue))
			{
				oldValueInNewUnit = oldValue;
			}
			else if (unit2 == newUnit)
			{
				oldValueInNewUnit = oldValue;
			}
			else
			{
				oldValueInNewUnit = unitConverter.ConvertFromBaseUnit(unitConverter.ConvertToBaseUnit(oldValue, unit2), newUnit);
			}
			// Example: the current value is 5 in unit A and the call is (5, A), so oldValueInNewUnit is 5 and
			// the units match; nothing happens. If the same quantity is given in another unit, the
			// values can compare equal, but the unit changed, so the value is still stored and
			// reported.
			if (oldValueInNewUnit != value || unit != newUnit)
			{
				if (double.IsNaN(value))
				{
					this.unitNumber.SetValue(value);
				}
				else
				{
					this.unitNumber.SetValue(value, newUnit);
				}
				this.unit = newUnit;
				// The event carries the old value in the old unit and the new value as given in
				// newUnit.
				UnitNumberEventArgs e = new UnitNumberEventArgs(oldValue, value, unit, newUnit);
				this.OnChanged(e);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsUnitValid(Unit testUnit)
		{
			return this.unitNumber.UnitMngr.IsUnitValid(testUnit);
		}

		/// <summary>
		/// Add and Subtract use the exclusive rules: if either side is empty, the result is empty.
		/// </summary>
		public void Add(UnitNumber other)
		{
			UnitNumberWithEvents.ExclusiveAdd(this.unitNumber, other, this);
		}

		public void Add(UnitNumberWithEvents other)
		{
			UnitNumberWithEvents.ExclusiveAdd(this.unitNumber, other.unitNumber, this);
		}

		public void Subtract(UnitNumber other)
		{
			UnitNumberWithEvents.ExclusiveSubtract(this.unitNumber, other, this);
		}

		public void Subtract(UnitNumberWithEvents other)
		{
			UnitNumberWithEvents.ExclusiveSubtract(this.unitNumber, other.unitNumber, this);
		}

		/// <summary>
		/// Inclusive add ignores an empty operand. Example: 3 and empty give 3, 3 and 4 give 7, and
		/// empty and empty give empty. Both operands are read in result's unit, so the sum is
		/// stored in that unit.
		/// </summary>
		public static void InclusiveAdd(UnitNumber op1, UnitNumber op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.AddSubtractErrorCheck(op1, op2, result);
			Unit unit = result.unit;
			double op1Value = op1.GetValue(unit);
			double op2Value = op2.GetValue(unit);
			if (double.IsNaN(op1Value) && double.IsNaN(op2Value))
			{
				result.SetValue(UnitNumberWithEvents.EmptyValue);
			}
			else
			{
				if (double.IsNaN(op1Value))
				{
					result.SetValue(op2Value);
				}
				else
				{
					if (double.IsNaN(op2Value))
					{
						result.SetValue(op1Value);
					}
					else
					{
						result.SetValue(op2Value + op1Value);
					}
				}
			}
		}

		public static void InclusiveAdd(UnitNumber op1, UnitNumberWithEvents op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.InclusiveAdd(op1, op2.unitNumber, result);
		}

		public static void InclusiveAdd(UnitNumberWithEvents op1, UnitNumber op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.InclusiveAdd(op1.unitNumber, op2, result);
		}

		public static void InclusiveAdd(UnitNumberWithEvents op1, UnitNumberWithEvents op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.InclusiveAdd(op1.unitNumber, op2.unitNumber, result);
		}

		public void InclusiveAdd(UnitNumber other)
		{
			UnitNumberWithEvents.InclusiveAdd(this.unitNumber, other, this);
		}

		public void InclusiveAdd(UnitNumberWithEvents other)
		{
			UnitNumberWithEvents.InclusiveAdd(this.unitNumber, other.unitNumber, this);
		}

		/// <summary>
		/// Inclusive subtract treats an empty operand as absent; the result is empty only when both
		/// operands are empty.
		/// </summary>
		public static void InclusiveSubtract(UnitNumber op1, UnitNumber op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.AddSubtractErrorCheck(op1, op2, result);
			Unit unit = result.unit;
			double op1Value = op1.GetValue(unit);
			double op2Value = op2.GetValue(unit);
			if (double.IsNaN(op1Value) && double.IsNaN(op2Value))
			{
				result.SetValue(UnitNumberWithEvents.EmptyValue);
			}
			else
			{
				if (double.IsNaN(op1Value))
				{
					// An empty first operand yields the negated second one, so empty minus 2 gives
					// -2.
					result.SetValue(op2Value * -1.0);
				}
				else
				{
					if (double.IsNaN(op2Value))
					{
						result.SetValue(op1Value);
					}
					else
					{
						result.SetValue(op1Value - op2Value);
					}
				}
			}
		}

		public static void InclusiveSubtract(UnitNumberWithEvents op1, UnitNumber op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.InclusiveSubtract(op1.unitNumber, op2, result);
		}

		public static void InclusiveSubtract(UnitNumber op1, UnitNumberWithEvents op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.InclusiveSubtract(op1, op2.unitNumber, result);
		}

		public static void InclusiveSubtract(UnitNumberWithEvents op1, UnitNumberWithEvents op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.InclusiveSubtract(op1.unitNumber, op2.unitNumber, result);
		}

		public void InclusiveSubtract(UnitNumber other)
		{
			UnitNumberWithEvents.InclusiveSubtract(this.unitNumber, other, this);
		}

		public void InclusiveSubtract(UnitNumberWithEvents other)
		{
			UnitNumberWithEvents.InclusiveSubtract(this.unitNumber, other.unitNumber, this);
		}

		public override string ToString()
		{
			return this.unitNumber.ToString();
		}

		/// <summary>
		/// Same conversion path as GetValue, offered as a helper: empty values and same-unit
		/// conversions are returned unchanged.
		/// </summary>
		protected double Convert(UnitConverter unitConverter, double value, Unit fromUnit, Unit toUnit)
		{
			if (double.IsNaN(value))
			{
				return value;
			}
			if (fromUnit == toUnit)
			{
				return value;
			}
			return unitConverter.ConvertFromBaseUnit(unitConverter.ConvertToBaseUnit(value, fromUnit), toUnit);
		}

		protected void OnChanged(double oldValue, double newValue, Unit unitArg)
		{
			UnitNumberEventArgs e = new UnitNumberEventArgs(oldValue, newValue, unitArg);
			this.OnChanged(e);
		}

		protected void OnChanged(double oldValue, double newValue, Unit oldUnit, Unit newUnit)
		{
			UnitNumberEventArgs e = new UnitNumberEventArgs(oldValue, newValue, oldUnit, newUnit);
			this.OnChanged(e);
		}

		/// <summary>
		/// The delegate is copied to a local before the null check, so a handler removed on another
		/// thread between the check and the call cannot leave a null to invoke. Handlers run
		/// synchronously on the caller's thread.
		/// </summary>
		protected virtual void OnChanged(UnitNumberEventArgs e)
		{
			EventHandler<UnitNumberEventArgs> handler = this.changed;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Returns a new instance and leaves this one unchanged. The new instance's converter comes
		/// from other's unit manager and starts at 0.0, so the sum is expressed in that new
		/// number's base unit. The exclusive rules apply, and a null operand throws
		/// ArgumentException.
		/// </summary>
		[SpecialName]
		public unsafe UnitNumberWithEvents op_Addition(UnitNumber other)
		{
			if (other == null)
			{
				throw new ArgumentException("Cannot add null to UnitNumberWithEvents.");
			}
			UnitNumberWithEvents unitNumberWithEvents = new UnitNumberWithEvents(UnitConverter.MakeConverter(NativeMethods.GetUnitManager(other.UnitMngr.manager)), 0.0);
			UnitNumberWithEvents.ExclusiveAdd(this.unitNumber, other, unitNumberWithEvents);
			return unitNumberWithEvents;
		}

		/// <summary>
		/// Same as above, with the converter taken from the wrapped UnitNumber of other.
		/// </summary>
		[SpecialName]
		public unsafe UnitNumberWithEvents op_Addition(UnitNumberWithEvents other)
		{
			if (other == null)
			{
				throw new ArgumentException("Cannot add null to UnitNumberWithEvents.");
			}
			UnitNumberWithEvents unitNumberWithEvents = new UnitNumberWithEvents(UnitConverter.MakeConverter(NativeMethods.GetUnitManager(other.unitNumber.UnitMngr.manager)), 0.0);
			UnitNumberWithEvents.ExclusiveAdd(this.unitNumber, other.unitNumber, unitNumberWithEvents);
			return unitNumberWithEvents;
		}

		/// <summary>
		/// Works like op_Addition but uses ExclusiveSubtract, giving this minus other, or empty if
		/// either side is empty.
		/// </summary>
		[SpecialName]
		public unsafe UnitNumberWithEvents op_Subtraction(UnitNumber other)
		{
			if (other == null)
			{
				throw new ArgumentException("Cannot subtract null from UnitNumberWithEvents.");
			}
			UnitNumberWithEvents unitNumberWithEvents = new UnitNumberWithEvents(UnitConverter.MakeConverter(NativeMethods.GetUnitManager(other.UnitMngr.manager)), 0.0);
			UnitNumberWithEvents.ExclusiveSubtract(this.unitNumber, other, unitNumberWithEvents);
			return unitNumberWithEvents;
		}

		[SpecialName]
		public unsafe UnitNumberWithEvents op_Subtraction(UnitNumberWithEvents other)
		{
			if (other == null)
			{
				throw new ArgumentException("Cannot subtract null from UnitNumberWithEvents.");
			}
			UnitNumberWithEvents unitNumberWithEvents = new UnitNumberWithEvents(UnitConverter.MakeConverter(NativeMethods.GetUnitManager(other.unitNumber.UnitMngr.manager)), 0.0);
			UnitNumberWithEvents.ExclusiveSubtract(this.unitNumber, other.unitNumber, unitNumberWithEvents);
			return unitNumberWithEvents;
		}

		/// <summary>
		/// Exclusive add sets the sum only when both operands hold a number. Example: 3 and 4 give
		/// 7, while 3 and empty give empty.
		/// </summary>
		public static void ExclusiveAdd(UnitNumber op1, UnitNumber op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.AddSubtractErrorCheck(op1, op2, result);
			Unit unit = result.unit;
			// Both operands are read before result is written, so result may also be an operand,
			// as the instance overloads do with this.
			double op1Value = op1.GetValue(unit);
			double op2Value = op2.GetValue(unit);
			if (!double.IsNaN(op1Value) && !double.IsNaN(op2Value))
			{
				result.SetValue(op2Value + op1Value);
			}
			else
			{
				result.SetValue(UnitNumberWithEvents.EmptyValue);
			}
		}

		public static void ExclusiveAdd(UnitNumberWithEvents op1, UnitNumber op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.ExclusiveAdd(op1.unitNumber, op2, result);
		}

		public static void ExclusiveAdd(UnitNumber op1, UnitNumberWithEvents op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.ExclusiveAdd(op1, op2.unitNumber, result);
		}

		public static void ExclusiveAdd(UnitNumberWithEvents op1, UnitNumberWithEvents op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.ExclusiveAdd(op1.unitNumber, op2.unitNumber, result);
		}

		/// <summary>
		/// Exclusive subtract gives op1 minus op2 when both are numbers, and empty otherwise.
		/// Example: 5 - 2 = 3, and 5 - empty = empty.
		/// </summary>
		public static void ExclusiveSubtract(UnitNumber op1, UnitNumber op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.AddSubtractErrorCheck(op1, op2, result);
			Unit unit = result.unit;
			double op1Value = op1.GetValue(unit);
			double op2Value = op2.GetValue(unit);
			if (!double.IsNaN(op1Value) && !double.IsNaN(op2Value))
			{
				result.SetValue(op1Value - op2Value);
			}
			else
			{
				result.SetValue(UnitNumberWithEvents.EmptyValue);
			}
		}

		public static void ExclusiveSubtract(UnitNumberWithEvents op1, UnitNumber op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.ExclusiveSubtract(op1.unitNumber, op2, result);
		}

		public static void ExclusiveSubtract(UnitNumber op1, UnitNumberWithEvents op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.ExclusiveSubtract(op1, op2.unitNumber, result);
		}

		public static void ExclusiveSubtract(UnitNumberWithEvents op1, UnitNumberWithEvents op2, UnitNumberWithEvents result)
		{
			UnitNumberWithEvents.ExclusiveSubtract(op1.unitNumber, op2.unitNumber, result);
		}

		/// <summary>
		/// Precondition for every add and subtract: no argument is null, and result's unit is valid
		/// for both operands' unit managers, since each operand is read in that unit.
		/// </summary>
		public static void AddSubtractErrorCheck(UnitNumber op1, UnitNumber op2, UnitNumberWithEvents result)
		{
			if (op1 == null)
			{
				throw new ArgumentNullException("op1");
			}
			if (op2 == null)
			{
				throw new ArgumentNullException("op2");
			}
			if (result == null)
			{
				throw new ArgumentNullException("result");
			}
			Unit unit = result.unit;
			if (!op1.UnitMngr.IsUnitValid(unit))
			{
				throw new InvalidUnitException(unit, op1.UnitMngr.ValidUnits, "The result's unit is not valid for op1");
			}
			if (!op2.UnitMngr.IsUnitValid(unit))
			{
				throw new InvalidUnitException(unit, op2.UnitMngr.ValidUnits, "The result's unit is not valid for op2");
			}
		}

		/// <summary>
		/// Releases resources only on the disposing path; when disposing is false, nothing is freed
		/// here.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseResources();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The synchronized accessors lock on this instance, so concurrent subscribe and
		/// unsubscribe calls cannot overwrite each other's change to the delegate.
		/// </summary>
		public event EventHandler<UnitNumberEventArgs> Changed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.changed = (EventHandler<UnitNumberEventArgs>)Delegate.Combine(this.changed, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.changed = (EventHandler<UnitNumberEventArgs>)Delegate.Remove(this.changed, value);
			}
		}
	}
}
