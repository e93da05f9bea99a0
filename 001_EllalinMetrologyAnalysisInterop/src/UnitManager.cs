/*
 * Managed face of a native unit manager: the set of units a quantity may be given in and the base
 * unit its values are held in. Wrappers that own a number or a matrix hand out one of these for the
 * unit checks; it never deletes the native manager, which belongs to its owner.
 */
using System;
using core = Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// The units valid for one quantity and the base unit its values are held in.
    /// </summary>
    [Serializable]
    public unsafe class UnitManager : IDisposable
    {
        [NonSerialized]
        internal core.UnitManager* manager;

        public UnitManager(core.UnitManager* manager)
        {
            this.manager = manager;
        }

        public core.UnitManager* GetInternal()
        {
            if (manager == null) throw new ObjectDisposedException("UnitManager has already been disposed.");
            return manager;
        }

        /// <summary>The unit values are held in.</summary>
        public Unit BaseUnit
        {
            get { return (Unit)NativeMethods.UnitManager_GetBaseUnit(GetInternal()); }
        }

        /// <summary>Every unit a value of this quantity may be given in.</summary>
        public Unit[] ValidUnits
        {
            get { return NativeMethods.UnitManager_GetValidUnits(GetInternal()); }
        }

        public bool IsUnitValid(Unit unit)
        {
            return NativeMethods.UnitManager_IsUnitValid(GetInternal(), (int)unit);
        }

        public double ConvertToBaseUnit(double value, Unit unit)
        {
            if (!IsUnitValid(unit)) throw new InvalidUnitException(unit, ValidUnits);
            return NativeMethods.UnitManager_ToBase(GetInternal(), value, (int)unit);
        }

        public double ConvertFromBaseUnit(double value, Unit unit)
        {
            if (!IsUnitValid(unit)) throw new InvalidUnitException(unit, ValidUnits);
            return NativeMethods.UnitManager_FromBase(GetInternal(), value, (int)unit);
        }

        /// <summary>Takes the units of another manager.</summary>
        public void SetConverter(UnitManager other)
        {
            NativeMethods.UnitManager_reset_value(GetInternal(), other.GetInternal());
        }

        public void Dispose()
        {
            manager = null;
            GC.SuppressFinalize(this);
        }
    }
}
