/*
 * Base of all unit converters: owns (or shares) a native unit manager record and converts values
 * between any of its valid units and its base unit. The converters built by the instrument code
 * create their own record; MakeConverter wraps a record that a number or a matrix already holds.
 */
using System;
using System.Runtime.InteropServices;
using core = Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// Converts values between the units of one quantity and its base unit.
    /// </summary>
    [Serializable]
    public unsafe class UnitConverter : IDisposable
    {
        /// <summary>The native manager record; null once disposed.</summary>
        [NonSerialized]
        protected internal core.UnitManager* manager;

        /// <summary>True when this converter created the record and deletes it.</summary>
        private bool owner;

        /// <summary>A converter whose record is set later by the derived constructor.</summary>
        protected UnitConverter()
        {
        }

        protected UnitConverter(ManagerRecord* module)
        {
            this.manager = (core.UnitManager*)module;
        }

        protected UnitConverter(ManagerRecord* module, bool owner)
            : this(module)
        {
            this.owner = owner;
        }

        /// <summary>Makes this converter the owner of its record, which Dispose then deletes.</summary>
        protected void OwnRecord()
        {
            owner = true;
        }

        /// <summary>Throws the error a conversion setting left on the record.</summary>
        protected void CheckError()
        {
            core.Status* status = Ellalin.Metrology.Analysis.Core.StandIn.Native.StatusOf(CheckedManager);
            if (NativeMethods.Exception_IsError(status)) throw NativeMethods.CoreException_ThrowException(status);
        }

        ~UnitConverter()
        {
            Dispose(false);
        }

        /// <summary>Wraps a record handed out for this converter (see NativeMethods.GetUnitManager) and owns it.</summary>
        public static UnitConverter MakeConverter(ManagerRecord* module)
        {
            return new UnitConverter(module, true);
        }

        internal core.UnitManager* CheckedManager
        {
            get
            {
                if (manager == null) throw new ObjectDisposedException("UnitConverter has already been disposed.");
                return manager;
            }
        }

        /// <summary>The unit values are held in.</summary>
        public Unit BaseUnit
        {
            get { return (Unit)NativeMethods.UnitManager_GetBaseUnit(CheckedManager); }
        }

        /// <summary>Every unit this converter accepts.</summary>
        public Unit[] ValidUnits
        {
            get { return NativeMethods.UnitManager_GetValidUnits(CheckedManager); }
        }

        public bool IsUnitValid(Unit unit)
        {
            return NativeMethods.UnitManager_IsUnitValid(CheckedManager, (int)unit);
        }

        /// <summary>Converts a value given in unit to the base unit.</summary>
        public double ConvertToBaseUnit(double value, Unit unit)
        {
            if (!IsUnitValid(unit)) throw new InvalidUnitException(unit, ValidUnits);
            return NativeMethods.UnitManager_ToBase(CheckedManager, value, (int)unit);
        }

        /// <summary>Converts a value held in the base unit to unit.</summary>
        public double ConvertFromBaseUnit(double value, Unit unit)
        {
            if (!IsUnitValid(unit)) throw new InvalidUnitException(unit, ValidUnits);
            return NativeMethods.UnitManager_FromBase(CheckedManager, value, (int)unit);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            core.UnitManager* m = manager;
            manager = null;
            if (m != null && owner)
            {
                NativeMethods.UnitManager_delete(m);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
