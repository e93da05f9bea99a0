/*
 * Checks unit conversion through converters and UnitNumber values. The tests cover conversion
 * between length units, addition across units, rejection of units of another quantity and a
 * division-by-zero fault. Motor position and velocity scaling, temperature and pressure conversion
 * and the change event of UnitNumberWithEvents are covered too. A UnitNumber is built on a
 * converter, and its base unit comes from that converter.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Xunit;

namespace Ellalin.Metrology.Tests.AnalysisInterop
{
    public class UnitTests
    {
        [Fact]
        public void UnitNumberSetInMillimetresReadsBackInMicrometres()
        {
            // The converter's base unit is millimetres, so 1.25 mm read back in micrometres is
            // 1250.
            using (var converter = new LinearConverter(Unit.MilliMeters))
            using (var number = new UnitNumber(converter))
            {
                number.SetValue(1.25, Unit.MilliMeters);
                Assert.Equal(1250.0, number.GetValue(Unit.MicroMeters), 9);
                // Reading in another unit leaves the number's base unit unchanged.
                Assert.Equal(Unit.MilliMeters, number.BaseUnit);
            }
        }

        [Fact]
        public void UnitNumbersAddAcrossUnits()
        {
            using (var mm = new LinearConverter(Unit.MilliMeters))
            using (var um = new LinearConverter(Unit.MicroMeters))
            using (var a = new UnitNumber(2.0, mm))
            using (var b = new UnitNumber(500.0, um))
            using (var sum = new UnitNumber(mm))
            {
                // 2 mm plus 500 um is 2.5 mm; the result goes into the third number rather than
                // into a.
                a.Add(b, sum);
                Assert.Equal(2.5, sum.GetValue(Unit.MilliMeters), 9);
            }
        }

        [Fact]
        public void UnitOfAnotherQuantityIsRejected()
        {
            using (var converter = new LinearConverter(Unit.MilliMeters))
            using (var number = new UnitNumber(converter))
            {
                // Degrees are not a length, so a length converter rejects them, and it reports
                // Celsius as invalid too.
                Assert.Throws<InvalidUnitException>(() => number.SetValue(1.0, Unit.Degrees));
                Assert.False(converter.IsUnitValid(Unit.Celsius));
            }
        }

        [Fact]
        public void DivisionByZeroThrowsFromTheNumbersStatus()
        {
            using (var converter = new LinearConverter(Unit.MilliMeters))
            using (var number = new UnitNumber(3.0, converter))
            using (var result = new UnitNumber(converter))
            {
                // Dividing by zero raises CoreException instead of producing an infinite value.
                Assert.Throws<CoreException>(() => number.Divide(0.0, result));
            }
        }

        [Fact]
        public void MotorPositionConverterTurnsCountsIntoMillimetresWithItsScaleFactor()
        {
            // The scale factor is counts per millimetre: 25000 counts / 10000 = 2.5 mm, and 2.5 um
            // = 0.0025 mm * 10000 = 25 counts.
            using (var converter = new MotorPositionConverter(10000.0, Unit.MilliMeters))
            {
                Assert.Equal(Unit.MotorCounts, converter.BaseUnit);
                Assert.Equal(2.5, converter.ConvertFromBaseUnit(25000.0, Unit.MilliMeters), 9);
                Assert.Equal(25.0, converter.ConvertToBaseUnit(2.5, Unit.MicroMeters), 9);
                // After the scale factor changes, the same 25000 counts read as 25000 / 2000 =
                // 12.5 mm.
                converter.ScaleFactor = 2000.0;
                Assert.Equal(12.5, converter.ConvertFromBaseUnit(25000.0, Unit.MilliMeters), 9);
            }
        }

        [Fact]
        public void MotorVelocityConverterTakesThePhysicalUnitOfItsOrder()
        {
            // 1000 counts per mm/s, so 3 mm/s becomes 3000 counts/s; a position unit such as mm is
            // not valid for a velocity converter.
            using (var converter = new MotorVelocityConverter(1000.0, Unit.MilliMetersPerSecond))
            {
                Assert.Equal(Unit.MotorCountsPerSecond, converter.BaseUnit);
                Assert.Equal(3000.0, converter.ConvertToBaseUnit(3.0, Unit.MilliMetersPerSecond), 9);
                Assert.False(converter.IsUnitValid(Unit.MilliMeters));
            }
        }

        [Fact]
        public void TemperatureAndPressureConvertersConvertWithOffsetsAndFactors()
        {
            using (var temperature = new TemperatureConverter())
            using (var pressure = new PressureConverter())
            {
                // 212 F becomes 100 and 100 becomes 373.15 K, so the temperature base unit is
                // Celsius.
                Assert.Equal(100.0, temperature.ConvertToBaseUnit(212.0, Unit.Fahrenheit), 9);
                Assert.Equal(373.15, temperature.ConvertFromBaseUnit(100.0, Unit.Kelvin), 9);
                // 101325 Pa becomes 1013.25, so the pressure base unit is one hundred pascals.
                Assert.Equal(1013.25, pressure.ConvertToBaseUnit(101325.0, Unit.Pascal), 9);
            }
        }

        [Fact]
        public void UnitNumberWithEventsReportsTheChange()
        {
            using (var converter = new LinearConverter(Unit.MilliMeters))
            using (var number = new UnitNumberWithEvents(converter, UnitNumberWithEvents.EmptyValue))
            {
                UnitNumberEventArgs seen = null;
                // The handler keeps the last event arguments so the test can check that the event
                // fired.
                number.Changed += (s, e) => seen = e;
                number.SetValue(4.0, Unit.MilliMeters);
                Assert.NotNull(seen);
                Assert.Equal(4000.0, number.GetValue(Unit.MicroMeters), 9);
            }
        }
    }
}
