/*
 * Wraps one native unit-number object behind a managed class. Every public constructor allocates a
 * native value through NativeMethods and marks it as owned, and every public operation first
 * checks that the pointer is still set before calling the native function. Arithmetic and
 * value-setting calls then read the native exception object attached to this number and rethrow
 * any error as a managed exception. The unit manager behind the number is wrapped on first use and
 * cached, and switching converters refreshes that cache. Serialization passes the raw pointer
 * across application domains and otherwise stores the value plus its manager, and Dispose deletes
 * the native object only when this wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using core = Ellalin.Metrology.Analysis.Core;
using System.Security.Permissions;
using Ellalin.Metrology.Analysis.Core;
using System.IO;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// Marked serializable; the protected constructor and GetObjectData together decide how the
    /// native value crosses a boundary.
    /// </summary>
    [Serializable]
    public unsafe partial class UnitNumber : System.Runtime.Serialization.ISerializable, IDisposable
    {
        /// <summary>
        /// True only when this wrapper allocated the native value; ReleaseNative deletes the native
        /// object only in that case.
        /// </summary>
        private bool owner = false;
        /// <summary>
        /// The native value. It is null after release or after a failed deserialization, and every
        /// member tests it first, throwing ObjectDisposedException when it is null.
        /// </summary>
        private core.UnitNumber* unitNumber;
        /// <summary>
        /// Wrapper around the number's native manager, built on the first read of UnitMngr and
        /// disposed together with this object.
        /// </summary>
        private UnitManager unitMngr;

        /// <summary>
        /// Called by the formatter. For a cross-app-domain context it reuses the pointer written by
        /// GetObjectData instead of building a new native value, and since owner stays false this
        /// instance never deletes it. Any other context rebuilds a fresh, owned value from the
        /// stored fields.
        /// </summary>
        protected UnitNumber(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (context.State == System.Runtime.Serialization.StreamingContextStates.CrossAppDomain)
            {
                IntPtr umInternal = (IntPtr)(info.GetValue("UnmanagedPTR", typeof(System.IntPtr)));
                unitNumber = (core.UnitNumber*)umInternal.ToPointer();
            }
            else
            {
                DeserializeData(info);
            }
        }

        /// <summary>
        /// Allocates a new native number from the given pointer, so this wrapper owns only the new
        /// object and the argument stays with the caller.
        /// </summary>
        public UnitNumber(core.UnitNumber* unitNumber)
        {
            this.unitNumber = NativeMethods.UnitNumber_new_from_U(unitNumber);
            owner = true;
        }

        public UnitNumber(UnitNumber unitNumber)
        {
            // Checking the source first keeps a null pointer from reaching the native constructor.
            if (unitNumber.unitNumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            this.unitNumber = NativeMethods.UnitNumber_new_from_U(unitNumber.unitNumber);
            owner = true;
        }

        public UnitNumber(UnitManager manager)
        {
            if (manager.manager == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            this.unitNumber = NativeMethods.UnitNumber_new_from_um(manager.manager);
            owner = true;
        }

        public UnitNumber(double val, UnitManager manager)
        {
            if (manager.manager == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            this.unitNumber = NativeMethods.UnitNumber_new_from_d_um(val, manager.manager);
            owner = true;
        }

        /// <summary>
        /// The converter's manager field goes through UnitConverter_get_manager to obtain the
        /// manager the new number uses. The value starts at 0.0, which is the same path the next
        /// constructor takes with a chosen value.
        /// </summary>
        public UnitNumber(UnitConverter unitConverter)
        {
            if (unitConverter.manager == null) throw new ObjectDisposedException("UnitConverter has already been disposed.");

            this.unitNumber = NativeMethods.UnitNumber_new_from_d_um(0.0, NativeMethods.UnitConverter_get_manager(unitConverter.manager));
            owner = true;
        }

        public UnitNumber(double val, UnitConverter unitConverter)
        {
            if (unitConverter.manager == null) throw new ObjectDisposedException("UnitConverter has already been disposed.");

            this.unitNumber = NativeMethods.UnitNumber_new_from_d_um(val, NativeMethods.UnitConverter_get_manager(unitConverter.manager));
            owner = true;
        }

        public UnitNumber(double val)
        {
            this.unitNumber = NativeMethods.UnitNumber_new_from_d(val);
            owner = true;
        }

        public UnitNumber()
        {
            this.unitNumber = NativeMethods.UnitNumber_new();
            owner = true;
        }

        /// <summary>
        /// Wraps an existing native pointer without taking ownership: owner stays false, so Dispose
        /// never deletes it. The attach argument is not read.
        /// </summary>
        private UnitNumber(core.UnitNumber* uNumber, bool attach)
        {
            this.unitNumber = uNumber;
        }

        private void init() { }

        /// <summary>
        /// Reads the field once into a local and deletes the native object only if it is set and
        /// owned. It then clears both fields, so a second call does nothing and later member calls
        /// throw ObjectDisposedException. unitMngr is only dropped here, not disposed, so callers
        /// that must dispose it do so first.
        /// </summary>
        private void ReleaseNative()
        {
            core.UnitNumber* unumber = unitNumber;
            if ((unumber != null) && owner)
            {
                NativeMethods.UnitNumber_del_U(unumber);
            }
            unitNumber = null;
            unitMngr = null;
        }

        /// <summary>
        /// Runs once before the first use of the type, so InteropInitializer.Initialize has
        /// completed before any native call below.
        /// </summary>
        static UnitNumber()
        {
            InteropInitializer.Initialize();
        }


        /// <summary>
        /// Rebinds this number to the manager obtained from the converter and returns this, so
        /// calls can be chained. Both objects are checked before the native call.
        /// </summary>
        public UnitNumber Reset(UnitConverter converter)
        {
            core.UnitManager* cManager = converter.manager;
            if (cManager == null) throw new ObjectDisposedException("UnitConverter has already been disposed.");
            if (unitNumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_Reset_U_um(unitNumber, NativeMethods.UnitConverter_get_manager(cManager));
            if (unitMngr != null)
            {
                NativeMethods.UnitManager_reset_value(unitMngr.GetInternal(), NativeMethods.UnitNumber_get_unitmgr(unitNumber));
            }
            return this;
        }

        /// <summary>
        /// Same as the converter overload, but passes the manager's native pointer directly.
        /// </summary>
        public UnitNumber Reset(UnitManager manager)
        {
            core.UnitManager* cManager = manager.manager;
            if (cManager == null) throw new ObjectDisposedException("UnitManager has already been disposed.");
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_Reset_U_um(cnumber, cManager);
            if (unitMngr != null)
            {
                NativeMethods.UnitManager_reset_value(unitMngr.GetInternal(), NativeMethods.UnitNumber_get_unitmgr(cnumber));
            }
            return this;
        }

        /// <summary>
        /// Resets this number's native state from source; the ownership flag of this wrapper does
        /// not change.
        /// </summary>
        public UnitNumber Reset(core.UnitNumber* source)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_Reset_U_U(cnumber, source);
            // Return the copied value.
            return this;
        }

        /// <summary>
        /// Both wrappers are checked before the native reset, so neither pointer is null. Each
        /// wrapper keeps its own native object and ownership flag.
        /// </summary>
        public UnitNumber Reset(UnitNumber source)
        {
            core.UnitNumber* csource = source.unitNumber;
            if (csource == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_Reset_U_U(cnumber, csource);
            // Return the copied value.
            return this;
        }

        /// <summary>
        /// Disposes the cached manager wrapper before ReleaseNative clears the reference, the same
        /// order Dispose(true) uses.
        /// </summary>
        private void ReleaseAll()
        {
            if (unitMngr is IDisposable)
            {
                ((IDisposable)unitMngr).Dispose();
            }
            ReleaseNative();
        }

        /// <summary>
        /// Hands out the raw pointer without transferring ownership. When owner is true the object
        /// is deleted on Dispose, so callers must not use the pointer after that.
        /// </summary>
        public core.UnitNumber* GetInternal()
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            return cnumber;
        }

        /// <summary>
        /// Wraps the number's native manager on the first read and caches it, so repeated reads
        /// return the same wrapper until release clears the cache.
        /// </summary>
        public UnitManager UnitMngr
        {
            get
            {
                core.UnitNumber* cnumber = unitNumber;
                if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

                if (unitMngr == null)
                {
                    unitMngr = new UnitManager(NativeMethods.UnitNumber_get_unitmgr(cnumber));
                }
                return unitMngr;
            }
        }

        public double GetValue()
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            return NativeMethods.UnitNumber_GetValue(cnumber);
        }

        /// <summary>
        /// Sets this number from source through the native call, then checks this number's native
        /// exception object and rethrows a reported error as a managed exception.
        /// </summary>
        public void SetValue(UnitNumber source)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitNumber* uNumber = source.unitNumber;
            if (uNumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_SetValue_u(cnumber, uNumber);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                // CoreException_ThrowException builds the exception and throw raises it, so the
                // method never returns normally after a native error.
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        public void SetValue(double value)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_SetValue_d(cnumber, value);
        }

        

        /// <summary>
        /// Switches the native converter. If a manager wrapper was already cached, its native
        /// manager is then reset from the number's current one, so UnitMngr does not keep
        /// describing the manager that was in use before the switch.
        /// </summary>
        public void SetConverter(UnitConverter converter)
        {
            if (unitNumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitManager* cManager = converter.manager;
            if (cManager == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_SetConverter(unitNumber, NativeMethods.UnitConverter_get_manager(cManager));
            if (unitMngr != null)
            {
                NativeMethods.UnitManager_reset_value(unitMngr.GetInternal(), NativeMethods.UnitNumber_get_unitmgr(unitNumber));
            }
        }

        public void SetConverter(UnitManager manager)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitManager* cManager = manager.manager;
            if (cManager == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_SetConverter(cnumber, cManager);
            if (unitMngr != null)
            {
                NativeMethods.UnitManager_reset_value(unitMngr.GetInternal(), NativeMethods.UnitNumber_get_unitmgr(unitNumber));
            }
        }

        

        /// <summary>
        /// Computes this plus addend into result. This and addend are only read, result receives
        /// the output, and errors are read from this number's exception object, not from result's.
        /// </summary>
        public void Add(UnitNumber addend, UnitNumber result)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitNumber* caddend = addend.unitNumber;
            if (caddend == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_Add(cnumber, caddend, result.unitNumber);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        /// <summary>
        /// Same pattern as Add, but result is also checked before the native call.
        /// </summary>
        public void Subtract(UnitNumber subtrahend, UnitNumber result)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitNumber* csubtrahend = subtrahend.unitNumber;
            if (csubtrahend == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitNumber* cresult = result.unitNumber;
            if (cresult == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_Subtract(cnumber, csubtrahend, cresult);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        /// <summary>
        /// Writes this value divided by divisor into result and leaves this number as the source.
        /// Any error the native side records is rethrown after the call.
        /// </summary>
        public void Divide(double divisor, UnitNumber result)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitNumber* cresult = result.unitNumber;
            if (cresult == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_Divide(cnumber, divisor, cresult);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        /// <summary>
        /// Writes this value times factor into result, with the same error check as Divide.
        /// </summary>
        public void Multiply(double factor, UnitNumber result)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitNumber* cresult = result.unitNumber;
            if (cresult == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_Multiply(cnumber, factor, cresult);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        /// <summary>
        /// Updates this number in place, passing the raw addend together with the given manager's
        /// native pointer. Both wrappers must still hold their pointers.
        /// </summary>
        public void PlusEquals(double addend, UnitManager unitmgr)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitManager* cUnitMgr = unitmgr.manager;
            if (cUnitMgr == null) throw new ObjectDisposedException("UnitManager has already been disposed.");

            NativeMethods.UnitNumber_PlusEquals(cnumber, addend, cUnitMgr);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        /// <summary>
        /// In-place counterpart of Add that takes the addend's native number instead of a double
        /// and a manager.
        /// </summary>
        public void PlusEquals(UnitNumber addend)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitNumber* caddend = addend.unitNumber;
            if (caddend == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_PlusEquals(cnumber, caddend);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        /// <summary>
        /// Mirror of the double-and-manager PlusEquals, passing the subtrahend with the manager's
        /// native pointer.
        /// </summary>
        public void MinusEquals(double subtrahend, UnitManager unitmgr)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitManager* cunitmgr = unitmgr.manager;
            if (cunitmgr == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_MinusEquals(cnumber, subtrahend, cunitmgr);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        /// <summary>
        /// Mirror of PlusEquals(UnitNumber), updating this number in place.
        /// </summary>
        public void MinusEquals(UnitNumber subtrahend)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");
            core.UnitNumber* csubtrahend = subtrahend.unitNumber;
            if (csubtrahend == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_MinusEquals(cnumber, csubtrahend);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        /// <summary>
        /// In-place scaling by factor; errors are rethrown as in the other operations.
        /// </summary>
        public void TimesEquals(double factor)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_TimesEquals(cnumber, factor);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        /// <summary>
        /// In-place division by divisor, with the same error check.
        /// </summary>
        public void DivideEquals(double divisor)
        {
            core.UnitNumber* cnumber = unitNumber;
            if (cnumber == null) throw new ObjectDisposedException("UnitNumber has already been disposed.");

            NativeMethods.UnitNumber_DivideEquals(cnumber, divisor);

            if (NativeMethods.Exception_IsError(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber)))
            {
                throw NativeMethods.CoreException_ThrowException(NativeMethods.CoreException_get_EXCEPTION_OBJECT(unitNumber));
            }
        }

        #region ISerializable Members
        /// <summary>
        /// Demands SerializationFormatter permission from callers before any state is written.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // Across application domains in one process only the pointer value is written, and the
            // protected constructor turns it back into a pointer without allocating.
            if (context.State == System.Runtime.Serialization.StreamingContextStates.CrossAppDomain)
            {
                IntPtr umInternal = new IntPtr(unitNumber);
                info.AddValue("UnmanagedPTR", umInternal);
            }
            else
            {
                // Any other context stores the value and manager, so the receiver can build its
                // own native number.
                SerializeData(info);
            }
        }

        /// <summary>
        /// Reads Value and UnitConverter and allocates a new, owned native number from them; for
        /// example, Value 2.5 with manager M yields a number holding 2.5 under M's native manager.
        /// If one of the caught exceptions occurs, unitNumber stays null and every later member
        /// call throws ObjectDisposedException.
        /// </summary>
        protected void DeserializeData(System.Runtime.Serialization.SerializationInfo info)
        {
            try
            {
                double val = info.GetDouble("Value");
                UnitManager unitconvert = (UnitManager)(info.GetValue("UnitConverter", typeof(UnitManager)));
                unitNumber = NativeMethods.UnitNumber_new_from_d_um(val, unitconvert.GetInternal());
                owner = true;
            }
            catch (ExternalException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (OutOfMemoryException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (NotImplementedException)
            {
            }
            catch (FileNotFoundException)
            {
            }
        }

        /// <summary>
        /// Writes the native value under Value and the UnitMngr wrapper under UnitConverter;
        /// reading UnitMngr here also creates and caches the wrapper on this instance.
        /// </summary>
        protected void SerializeData(System.Runtime.Serialization.SerializationInfo info)
        {
            info.AddValue("Value", NativeMethods.UnitNumber_GetValue(unitNumber));
            info.AddValue("UnitConverter", UnitMngr);
        }


        #region IDisposable Members

        /// <summary>
        /// When disposing is true, the cached manager wrapper is disposed before the native value
        /// is released. When it is false, only the native value is released and managed objects are
        /// left alone.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                // Clean up managed resources.
                if (unitMngr is IDisposable)
                {
                    ((IDisposable)unitMngr).Dispose();
                }
                ReleaseNative();
            }
            else
            {
                // Clean up unmanaged resources.
                ReleaseNative();
            }
        }

        /// <summary>
        /// Releases everything, then tells the garbage collector not to finalize this instance,
        /// since cleanup has already run.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #endregion
    }

}
