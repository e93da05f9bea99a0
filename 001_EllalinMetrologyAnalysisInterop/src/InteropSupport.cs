/*
 * Managed support types the wrappers name: the one-time
 * interop start-up, the exceptions built from native statuses, the unit event arguments and the
 * invalid-unit exception, the scanning-logic selectors the converters are built with, and the
 * logger hook.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>Runs the one-time interop start-up before the first native call.</summary>
    public static class InteropInitializer
    {
        /// <summary>Called by the wrappers' static constructors; the core needs no further start-up.</summary>
        public static void Initialize()
        {
        }
    }

    /// <summary>Kinds of interop errors reported by the wrappers.</summary>
    public enum InteropErrorType
    {
        None = 0,
        AnalysisExceptionMatrixArgumentSuppliedIsNotCalculateable = 1,
    }

    /// <summary>Exception built from an analysis status: the message and the native error code.</summary>
    [Serializable]
    public class AnalysisLibException : ApplicationException
    {
        public AnalysisLibException(string message, uint errorCode) : base(message) { ErrorCode = errorCode; }
        public AnalysisLibException(string message, Exception inner, uint errorCode) : base(message, inner) { ErrorCode = errorCode; }
        protected AnalysisLibException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>The native error code.</summary>
        public uint ErrorCode { get; private set; }
    }

    /// <summary>Exception of the native core: raised from an error record or an interop error type.</summary>
    [Serializable]
    public class CoreException : AnalysisLibException
    {
        public CoreException(string message) : base(message, 0u) { }
        public CoreException(InteropErrorType type) : base(type.ToString(), (uint)type) { ErrorType = type; }
        public unsafe CoreException(Ellalin.Metrology.Analysis.Core.Status* status)
            : base(status == null ? string.Empty : Ellalin.Metrology.Analysis.Core.StandIn.Native.Text(status->Message), status == null ? 0u : status->Code) { }
        protected CoreException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public InteropErrorType ErrorType { get; private set; }
    }

    /// <summary>Exception from measurement storage.</summary>
    [Serializable]
    public class StorageException : AnalysisLibException
    {
        public StorageException(string message, Exception inner, uint errorCode) : base(message, inner, errorCode) { }
        public StorageException(string message) : base(message, 0u) { }
        protected StorageException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>Raised by self checks that compare a result with its expected value.</summary>
    [Serializable]
    public class UnitTestException : Exception
    {
        public UnitTestException(string message) : base(message) { }
        protected UnitTestException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>A unit was given that the number's unit manager does not hold.</summary>
    [Serializable]
    public class InvalidUnitException : ArgumentException
    {
        public InvalidUnitException(Unit unit, Unit[] validUnits)
            : this(unit, validUnits, "Unit " + unit + " is not valid here.") { }

        public InvalidUnitException(Unit unit, Unit[] validUnits, string message) : base(message)
        {
            InvalidUnit = unit;
            ValidUnits = validUnits;
        }

        protected InvalidUnitException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public Unit InvalidUnit { get; private set; }
        public Unit[] ValidUnits { get; private set; }
    }

    /// <summary>Arguments of a unit number's Changed event: old and new value with their units.</summary>
    public class UnitNumberEventArgs : EventArgs
    {
        public UnitNumberEventArgs(double oldValue, double newValue, Unit unit) : this(oldValue, newValue, unit, unit) { }

        public UnitNumberEventArgs(double oldValue, double newValue, Unit oldUnit, Unit newUnit)
        {
            OldValue = oldValue;
            NewValue = newValue;
            OldUnit = oldUnit;
            NewUnit = newUnit;
        }

        public double OldValue { get; private set; }
        public double NewValue { get; private set; }
        public Unit OldUnit { get; private set; }
        public Unit NewUnit { get; private set; }
        /// <summary>The unit of the new value.</summary>
        public Unit Unit { get { return NewUnit; } }
    }

    /// <summary>Which vertical scanning logic a height-type converter follows.</summary>
    public enum VerticalScanningLogic
    {
        None = 0,
        Phase = 1,
        Coherence = 2,
    }

    /// <summary>Which lateral scanning logic a lateral converter follows.</summary>
    public enum LateralScanningLogic
    {
        None = 0,
        Camera = 1,
        Stage = 2,
    }

    /// <summary>Forwards log lines of the wrappers to the trace output.</summary>
    public static class ManagedLogger
    {
        public enum LogLevels { Debug, Info, Warning, Error }

        public static void Log(LogLevels level, string message)
        {
            System.Diagnostics.Trace.WriteLine(level + ": " + message);
        }
    }
}
