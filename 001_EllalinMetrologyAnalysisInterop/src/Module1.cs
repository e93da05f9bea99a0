/*
 * Static helpers that let managed code work with native memory and native library state. Small
 * routines copy bytes and 16-bit chars with memmove, test sentinel values for invalid doubles and
 * ints, run type-specific cleanup before optional deletion, and turn a native status into a
 * managed exception. Several pointer types keep a GCHandle value in the first eight bytes of their
 * memory. Construct allocates it, GetTarget and Assign use it, and Free releases it and zeroes the
 * slot. Module startup and shutdown share the cpi counter: Initialize raises it, and DomainUnload
 * or Cleanup lowers it and calls dmq once it reaches zero.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using f;

using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Storage;

internal partial class Module1
{
	/// <summary>
	/// Copies _Rhs into instance through __ExceptionPtrCopy and returns instance, so calls can be
	/// chained as with an assignment operator.
	/// </summary>
	internal static unsafe global::std._Exception_ptr* Assign(global::std._Exception_ptr* instance, global::std._Exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy(instance, _Rhs);
		return instance;
	}

	/// <summary>
	/// Moves _N 16-bit chars by giving memmove a byte count of _N * 2; for _N = 5, 10 bytes move.
	/// memmove allows the source and destination ranges to overlap.
	/// </summary>
	internal static unsafe char* wmemmove(char* _S1, char* _S2, ulong _N)
	{
		return (char*)memmove(_S1, _S2, _N * 2ul);
	}

	/// <summary>
	/// Uses the same arithmetic as wmemmove: _Count chars become _Count * 2 bytes, and memmove's
	/// destination pointer is returned.
	/// </summary>
	internal static unsafe char* MoveChars(char* _First1, char* _First2, ulong _Count)
	{
		return (char*)memmove(_First1, _First2, _Count * 2ul);
	}

	/// <summary>
	/// Copies one char from _Right to _Left as a raw 16-bit value.
	/// </summary>
	internal static unsafe void AssignChar(char* _Left, char* _Right)
	{
		*(ushort*)_Left = *(ushort*)_Right;
	}

	/// <summary>
	/// Copies the first eight bytes of _Parent into the first eight bytes of instance. When _Parent
	/// is null nothing is written, and instance keeps its old contents.
	/// </summary>
	internal static unsafe void AdoptParent(global::std._Iterator_base12* instance, global::std._Container_base12* _Parent)
	{
		if (_Parent != null)
		{
			*checked((long*)instance) = *checked((long*)_Parent);
		}
	}

	/// <summary>
	/// Returns instance without reading other or writing anything. The cw and db overloads below
	/// behave the same way.
	/// </summary>
	internal static unsafe global::std.bo* Assign(global::std.bo* instance, global::std.bo* other)
	{
		return instance;
	}

	/// <summary>
	/// Casts instance to std.exception and passes it to dnz. The system_error and ios_base.failure
	/// overloads below take the same route.
	/// </summary>
	internal static unsafe void Destroy(global::std.runtime_error* instance)
	{
		dnz((global::std.exception*)instance);
	}

	/// <summary>
	/// Copies the eight-byte value at _Right into instance, then passes that same value to dnr. The
	/// store comes first, so instance already holds the value when dnr runs.
	/// </summary>
	internal static unsafe global::std.locale* Assign(global::std.locale* instance, global::std.locale* _Right)
	{
		long num = *checked((long*)_Right);
		*checked((long*)instance) = num;
		dnr(num);
		return instance;
	}

	internal static unsafe void Destroy(global::std.system_error* instance)
	{
		dnz((global::std.exception*)instance);
	}

	internal static unsafe void Destroy(global::std.ios_base.failure* instance)
	{
		dnz((global::std.exception*)instance);
	}

	/// <summary>
	/// Reads the numeric code with dns and the message with dnv, and copies the message into a
	/// managed string. Only then does it call dnt on status, so the returned exception no longer
	/// depends on the status memory.
	/// </summary>
	internal static unsafe Exception CreateAnalysisLibException(Ellalin.Metrology.Analysis.Core.Status* status)
	{
		uint num = dns(status);
		AnalysisLibException result = new AnalysisLibException(new string(dnv(status)), num);
		dnt(status);
		return result;
	}

	internal static unsafe global::std.cw* Assign(global::std.cw* instance, global::std.cw* other)
	{
		return instance;
	}

	/// <summary>
	/// Returns instance unchanged and ignores _Al. Destroy for the same type is empty, so this pair
	/// leaves memory untouched.
	/// </summary>
	internal static unsafe global::std.dh* Construct(global::std.dh* instance, global::std.db* _Al)
	{
		return instance;
	}

	internal static unsafe void Destroy(global::std.dh* instance)
	{
	}

	internal static unsafe global::std.db* Assign(global::std.db* instance, global::std.db* other)
	{
		return instance;
	}

	/// <summary>
	/// Releases _Ptr with delete and ignores the count argument, so the value passed there has no
	/// effect.
	/// </summary>
	internal static unsafe void Deallocate(global::std.db* instance, char* _Ptr, ulong __unnamed001)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Returns a fixed constant and never reads instance. The db overload below returns a value one
	/// larger.
	/// </summary>
	internal static unsafe ulong MaxSize(global::std.ca* instance)
	{
		return 9223372036854775806ul;
	}

	internal static unsafe ulong MaxSize(global::std.db* instance)
	{
		return 9223372036854775807ul;
	}

	internal static unsafe void Initialize(global::std._Bool_struct* instance)
	{
	}

	/// <summary>
	/// Byte version of MoveChars: memmove receives _Count unscaled.
	/// </summary>
	internal static unsafe sbyte* MoveBytes(sbyte* _First1, sbyte* _First2, ulong _Count)
	{
		return (sbyte*)memmove(_First1, _First2, _Count);
	}

	internal static unsafe void AssignByte(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	/// <summary>
	/// Compares the two ints as unsigned 32-bit values. Only bit equality matters here, so the
	/// answer matches a signed comparison.
	/// </summary>
	internal static unsafe bool AreEqual(int* _Left, int* _Right)
	{
		return *checked((uint*)_Left) == *checked((uint*)_Right);
	}

	internal static int EndOfFile()
	{
		return -1;
	}

	/// <summary>
	/// Passes both arguments straight to _Cosh and returns its result. HyperbolicSine does the same
	/// with _Sinh.
	/// </summary>
	internal static double HyperbolicCosine(double _Left, double _Right)
	{
		return _Cosh(_Left, _Right);
	}

	/// <summary>
	/// Forwards the pointer, the value and the exponent to _Exp and returns its short result
	/// unchanged.
	/// </summary>
	internal static unsafe short ScaledExponent(double* _Pleft, double _Right, short _Exponent)
	{
		return _Exp(_Pleft, _Right, _Exponent);
	}

	internal static double HyperbolicSine(double _Left, double _Right)
	{
		return _Sinh(_Left, _Right);
	}

	/// <summary>
	/// Math.Atan2 takes y first, so the argument order is kept. Atan2(1, -1) gives about 2.356, a
	/// second-quadrant angle; a plain arctangent of 1 / -1 would give -0.785.
	/// </summary>
	internal static double ArcTangent(double _Yval, double _Xval)
	{
		return Math.Atan2(_Yval, _Xval);
	}

	internal static double Cosine(double _Left)
	{
		return Math.Cos(_Left);
	}

	/// <summary>
	/// Computes _Left * 2^_Exponent through ldexp; LoadExponent(3, 4) gives 48.
	/// </summary>
	internal static double LoadExponent(double _Left, int _Exponent)
	{
		return ldexp(_Left, _Exponent);
	}

	/// <summary>
	/// Computes the natural logarithm. Math.Log returns NaN for negative input and negative
	/// infinity for zero, and neither case throws.
	/// </summary>
	internal static double Logarithm(double _Left)
	{
		return Math.Log(_Left);
	}

	internal static double Power(double _Left, double _Right)
	{
		return Math.Pow(_Left, _Right);
	}

	internal static double Sine(double _Left)
	{
		return Math.Sin(_Left);
	}

	/// <summary>
	/// Math.Sqrt returns NaN for negative input instead of throwing.
	/// </summary>
	internal static double SquareRoot(double _Left)
	{
		return Math.Sqrt(_Left);
	}

	internal static double Tangent(double _Left)
	{
		return Math.Tan(_Left);
	}

	/// <summary>
	/// Passes instance, cast to std.jy, and _Right to dea, then returns instance for chaining.
	/// </summary>
	internal static unsafe global::std.fc* Assign(global::std.fc* instance, global::std.fc* _Right)
	{
		dea((global::std.jy*)instance, _Right);
		return instance;
	}

	/// <summary>
	/// Runs doo on instance first, then frees the memory only when bit 0 of flags is set. Flags 1
	/// or 3 delete; flags 0 or 2 only run doo. The original address is returned either way, so
	/// after a deleting call it must not be dereferenced.
	/// </summary>
	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.UnitNumber* instance, uint flags)
	{
		doo(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	/// <summary>
	/// Sentinel for a missing double, equal to double.MaxValue. IsInvalid and IsValid below compare
	/// against the same constant.
	/// </summary>
	internal static double InvalidDouble()
	{
		return 1.7976931348623157E+308;
	}

	internal static unsafe bool IsInvalid(double* val)
	{
		// Any value at or above the sentinel counts as invalid, so positive infinity does too. NaN
		// fails both this test and the one in IsValid, because every comparison with NaN is false.
		return *val >= 1.7976931348623157E+308;
	}

	internal static unsafe bool IsValid(double* val)
	{
		return *val < 1.7976931348623157E+308;
	}

	/// <summary>
	/// Integer sentinel. IsInvalid rejects it and every larger value, which makes the eight values
	/// from 2147483640 through int.MaxValue invalid.
	/// </summary>
	internal static int InvalidInt()
	{
		return 2147483640;
	}

	internal static unsafe bool IsInvalid(int* val)
	{
		return *val >= 2147483640;
	}

	internal static unsafe bool IsValid(int* val)
	{
		return *val < 2147483640;
	}

	/// <summary>
	/// Registers the address of cxw with _atexit_m. RegisterCleanup2, 3 and 4 do the same for cxy,
	/// dhs and dhu.
	/// </summary>
	internal static unsafe void RegisterCleanup1()
	{
		_atexit_m(&cxw);
	}

	internal static unsafe void RegisterCleanup2()
	{
		_atexit_m(&cxy);
	}

	/// <summary>
	/// Follows the same pattern as the UnitNumber overload, with dts as the cleanup call. Every
	/// DeletingDestructor below also runs its own cleanup call before the optional delete.
	/// </summary>
	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Filtering.CutoffInPixels* instance, uint flags)
	{
		dts(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* instance, uint flags)
	{
		fxo(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* instance, uint flags)
	{
		gao(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* instance, uint flags)
	{
		gaq(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* instance, uint flags)
	{
		gas(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Fringe.FringeVisibility* instance, uint flags)
	{
		gba(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Texture.MatProb* instance, uint flags)
	{
		fyw(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Texture.TextureAspectRatio* instance, uint flags)
	{
		fxz(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation.Iso25178* instance, uint flags)
	{
		enn(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.IsoFlatness* instance, uint flags)
	{
		eoc(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Iso10110Prt5* instance, uint flags)
	{
		eou(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Area* instance, uint flags)
	{
		fue(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Perimeter* instance, uint flags)
	{
		ftb(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.Autocorrelation* instance, uint flags)
	{
		fwu(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.AutocorrelationLength* instance, uint flags)
	{
		gbn(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Calculation.CenterFinder* instance, uint flags)
	{
		fwj(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.AbortableController* instance, uint flags)
	{
		ggu(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.ComplexUnitNumber* instance, uint flags)
	{
		eqe(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.NShear.RiSeparator* instance, uint flags)
	{
		fdw(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Spectrometry.AmplitudeSpectrum* instance, uint flags)
	{
		fme(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Spectrometry.Brdf* instance, uint flags)
	{
		fla(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Spectrometry.Psd* instance, uint flags)
	{
		flv(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Spectrometry.PsdLimitCurve* instance, uint flags)
	{
		eri(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Spectrometry.SpectralRmsContribution* instance, uint flags)
	{
		flr(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	/// <summary>
	/// Calls ddc with offset 0 and count ulong.MaxValue, so all of _Right takes part. AssignString
	/// below makes the identical call.
	/// </summary>
	internal static unsafe global::std.bp* Assign(global::std.bp* instance, global::std.bp* _Right)
	{
		return ddc(instance, _Right, 0uL, ulong.MaxValue);
	}

	/// <summary>
	/// Reads the first eight bytes of instance as a double; GetValue for fc does the same.
	/// </summary>
	internal static unsafe double GetValue(global::std.jy* instance)
	{
		return *checked((double*)instance);
	}

	internal static unsafe global::std.bp* AssignString(global::std.bp* instance, global::std.bp* _Right)
	{
		return ddc(instance, _Right, 0uL, ulong.MaxValue);
	}

	internal static unsafe global::std.de* Construct(global::std.de* instance, global::std.cw* _Al)
	{
		return instance;
	}

	internal static unsafe void Destroy(global::std.de* instance)
	{
	}

	internal static unsafe global::std.cw* Construct(global::std.cw* instance)
	{
		return instance;
	}

	internal static unsafe void Deallocate(global::std.cw* instance, sbyte* _Ptr, ulong __unnamed001)
	{
		delete(_Ptr);
	}

	internal static unsafe global::std.db* Construct(global::std.db* instance)
	{
		return instance;
	}

	/// <summary>
	/// Returns a fixed limit that ignores instance: ulong.MaxValue - 1 here, and ulong.MaxValue in
	/// the cw overload below.
	/// </summary>
	internal static unsafe ulong MaxSize(global::std.bp* instance)
	{
		return 18446744073709551614ul;
	}

	internal static unsafe ulong MaxSize(global::std.cw* instance)
	{
		return ulong.MaxValue;
	}

	internal static unsafe double GetValue(global::std.fc* _Left)
	{
		return *checked((double*)_Left);
	}

	/// <summary>
	/// Writes *_Right into the first eight bytes of instance and returns the written value, so the
	/// result can feed a further expression.
	/// </summary>
	internal static unsafe double SetValue(global::std.jy* instance, double* _Right)
	{
		double result = *_Right;
		*checked((double*)instance) = result;
		return result;
	}

	/// <summary>
	/// Casts level to ManagedLogger.LogLevels without a range check, so an int with no matching
	/// member passes through as an unnamed enum value. The message is copied into a managed string
	/// before it is logged.
	/// </summary>
	internal static unsafe void Log(int level, sbyte* msg)
	{
		ManagedLogger.Log((ManagedLogger.LogLevels)level, new string(msg));
	}

	/// <summary>
	/// Reinterprets both pointers as jw and returns dfp's answer unchanged.
	/// </summary>
	internal static unsafe bool AreEqual(UnmanagedDataContext* instance, UnmanagedDataContext* other)
	{
		return dfp((jw*)instance, (jw*)other);
	}

	/// <summary>
	/// Releases the GCHandle whose value sits in the first eight bytes of handle, then writes zero
	/// there. Converting zero back to a GCHandle throws InvalidOperationException, so a second Free
	/// on the same slot fails instead of releasing twice.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void Free(lw* handle)
	{
		IntPtr intPtr = new IntPtr(*checked((long*)handle));
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*checked((long*)handle) = 0L;
	}

	/// <summary>
	/// Allocates a normal GCHandle for target, which stops target from being collected until Free
	/// runs. The handle value is stored in handle's first eight bytes.
	/// </summary>
	internal static unsafe lw* Construct(lw* handle, DataContext target)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(target);
		*checked((long*)handle) = (long)value.ToPointer();
		return handle;
	}

	/// <summary>
	/// Turns the stored value back into a GCHandle and casts its Target to DataContext. A slot
	/// built with a null target yields null; a target of any other type makes the cast throw.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe DataContext GetTarget(lw* handle)
	{
		IntPtr intPtr = new IntPtr(*checked((long*)handle));
		GCHandle gCHandle = (GCHandle)intPtr;
		return (DataContext)gCHandle.Target;
	}

	/// <summary>
	/// Allocates a handle with no target, so GetTarget returns null until Assign sets one.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe lw* Construct(lw* handle)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*checked((long*)handle) = (long)value.ToPointer();
		return handle;
	}

	/// <summary>
	/// Gives the copy a new handle to the same target instead of copying other's handle value. Each
	/// slot can then be freed on its own without invalidating the other.
	/// </summary>
	internal static unsafe lw* Construct(lw* handle, lw* other)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(((GCHandle)new IntPtr(*checked((long*)other))).Target);
		*checked((long*)handle) = (long)value.ToPointer();
		return handle;
	}

	/// <summary>
	/// Reuses the handle already in the destination slot and only changes its target, so nothing is
	/// allocated or freed. GCHandle is a struct holding the handle value, so setting Target on the
	/// local copy updates the runtime entry that the slot refers to.
	/// </summary>
	internal static unsafe lw* Assign(lw* handle, lw* other)
	{
		GCHandle source = (GCHandle)new IntPtr(*checked((long*)other));
		DataContext target = (DataContext)source.Target;
		GCHandle destination = (GCHandle)new IntPtr(*checked((long*)handle));
		destination.Target = target;
		return handle;
	}

	internal static unsafe bool AreEqual(UnmanagedPropertyBag* instance, UnmanagedPropertyBag* other)
	{
		return dha((jv*)instance, (jv*)other);
	}

	internal static unsafe global::std.bp* CopyString(global::std.bp* instance, global::std.bp* _Right)
	{
		return ifj(instance, _Right);
	}

	/// <summary>
	/// Calls the two-argument cva. AssignString and CopyString below call the four-argument cva
	/// with offset 0 and count ulong.MaxValue.
	/// </summary>
	internal static unsafe global::std.ca* Assign(global::std.ca* instance, global::std.ca* _Right)
	{
		return cva(instance, _Right);
	}

	/// <summary>
	/// The lv routines follow the same handle rules as the lw routines above, with PropertyBag as
	/// the target type.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void Free(lv* handle)
	{
		IntPtr intPtr = new IntPtr(*checked((long*)handle));
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*checked((long*)handle) = 0L;
	}

	internal static unsafe lv* Construct(lv* handle, PropertyBag target)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(target);
		*checked((long*)handle) = (long)value.ToPointer();
		return handle;
	}

	[SecuritySafeCritical]
	internal static unsafe PropertyBag GetTarget(lv* handle)
	{
		IntPtr intPtr = new IntPtr(*checked((long*)handle));
		GCHandle gCHandle = (GCHandle)intPtr;
		return (PropertyBag)gCHandle.Target;
	}

	/// <summary>
	/// Returns the allocator argument as given and ignores instance.
	/// </summary>
	internal static unsafe global::std.cw* SelectAllocator(global::std.bp* instance, global::std.cw* allocator)
	{
		return allocator;
	}

	internal static unsafe global::std.ca* AssignString(global::std.ca* instance, global::std.ca* _Right)
	{
		return cva(instance, _Right, 0uL, ulong.MaxValue);
	}

	internal static unsafe global::std.db* SelectAllocator(global::std.ca* instance, global::std.db* allocator)
	{
		return allocator;
	}

	internal static unsafe global::std.ca* CopyString(global::std.ca* instance, global::std.ca* _Right)
	{
		return cva(instance, _Right, 0uL, ulong.MaxValue);
	}

	/// <summary>
	/// Returns the same pointer; nothing is moved or cleared.
	/// </summary>
	internal static unsafe global::std.cw* Move(global::std.cw* _Arg)
	{
		return _Arg;
	}

	internal static unsafe global::std.bp* Move(global::std.bp* _Arg)
	{
		return _Arg;
	}

	internal static unsafe global::std.ca* Move(global::std.ca* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Always returns false, consistent with AreEqual for the cw and db types, which always returns
	/// true.
	/// </summary>
	internal static unsafe bool AreNotEqual(global::std.cw* _Left, global::std.cw* _Right)
	{
		return false;
	}

	internal static unsafe bool AreNotEqual(global::std.db* _Left, global::std.db* _Right)
	{
		return false;
	}

	internal static unsafe global::std.db* Move(global::std.db* _Arg)
	{
		return _Arg;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe lv* Construct(lv* handle)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*checked((long*)handle) = (long)value.ToPointer();
		return handle;
	}

	internal static unsafe lv* Construct(lv* handle, lv* other)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(((GCHandle)new IntPtr(*checked((long*)other))).Target);
		*checked((long*)handle) = (long)value.ToPointer();
		return handle;
	}

	internal static unsafe lv* Assign(lv* handle, lv* other)
	{
		GCHandle source = (GCHandle)new IntPtr(*checked((long*)other));
		PropertyBag target = (PropertyBag)source.Target;
		GCHandle destination = (GCHandle)new IntPtr(*checked((long*)handle));
		destination.Target = target;
		return handle;
	}

	internal static unsafe bool AreEqual(global::std.cw* instance, global::std.cw* other)
	{
		return true;
	}

	internal static unsafe bool AreEqual(global::std.db* instance, global::std.db* other)
	{
		return true;
	}

	internal static unsafe void RegisterCleanup3()
	{
		_atexit_m(&dhs);
	}

	internal static unsafe void RegisterCleanup4()
	{
		_atexit_m(&dhu);
	}

	/// <summary>
	/// Storage types follow the same rule as the types above: glm or gos runs, then delete follows
	/// only when flags is odd.
	/// </summary>
	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Storage.UnitConverterSet* instance, uint flags)
	{
		glm(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	internal static unsafe void* DeletingDestructor(Ellalin.Metrology.Analysis.Core.Storage.FrameBufferSaver* instance, uint flags)
	{
		gos(instance);
		if ((flags & 1) != 0)
		{
			delete(instance);
		}
		return instance;
	}

	/// <summary>
	/// Builds a StorageException from the status code and message, and picks an inner exception by
	/// code. Code 1 gives ArgumentNullException, 22 and 24 give ArgumentException, 25 gives
	/// OutOfMemoryException and 31 gives NotSupportedException. Any other code leaves the inner
	/// exception null.
	/// </summary>
	internal static unsafe Exception CreateStorageException(Ellalin.Metrology.Analysis.Core.Status* status)
	{
		Exception innerException = null;
		uint num = dns(status);
		sbyte* msg = dnv(status);
		switch (num)
		{
		case 1u:
			// Code 1 takes its text from gkq, not from the message read by dnv.
			innerException = new ArgumentNullException(new string(gkq(status)));
			break;
		case 22u:
			innerException = new ArgumentException(new string(msg));
			break;
		case 24u:
			innerException = new ArgumentException(new string(msg));
			break;
		case 25u:
			innerException = new OutOfMemoryException(new string(msg));
			break;
		case 31u:
			innerException = new NotSupportedException(new string(msg));
			break;
		}
		StorageException result = new StorageException(new string(msg), innerException, num);
		// dnt runs only after every string has been copied, because msg points into memory reached
		// through status.
		dnt(status);
		return result;
	}

	internal static bool IsDllMainReasonSet()
	{
		// A value of uint.MaxValue in __native_dllmain_reason means no reason has been recorded
		// yet.
		return __native_dllmain_reason != uint.MaxValue;
	}

	internal static bool IsProcessAttach()
	{
		return __native_dllmain_reason == 1U;
	}

	internal static bool IsProcessDetach()
	{
		return __native_dllmain_reason == 0U;
	}

	internal static bool IsVcclritReasonSet()
	{
		return __native_vcclrit_reason != uint.MaxValue;
	}

	internal static bool IsManagedCodeSafe()
	{
		// Returns true when no reason is recorded, when __native_vcclrit_reason is set, or when
		// the reason is neither 1 nor 0. For example, reason 1 with __native_vcclrit_reason unset
		// gives false.
		return __native_dllmain_reason == uint.MaxValue || __native_vcclrit_reason != uint.MaxValue || (__native_dllmain_reason != 1U && __native_dllmain_reason != 0U);
	}

	/// <summary>
	/// Always throws. The primary exception and the one raised during cleanup travel together, and
	/// nestedException may be null.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Adds handler to ModuleUninitializer._ModuleUninitializer; RegisterUnloadEvents uses this to
	/// hook DomainUnload.
	/// </summary>
	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Returns 0 without reading or changing any Module1 state.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe int DefaultDomainCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// Returns true when dlv() holds and cpe is false, or when dlw() holds, cph is false and the
	/// native startup state is still uninitialized. NativeExitCallback clears cpe and cph, so this
	/// can report true again after it runs.
	/// </summary>
	[SecuritySafeCritical]
	internal static bool NeedsInitialization()
	{
		return (dlv() && !Module1.cpe) || (dlw() && !Module1.cph && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	internal static bool IsInitialized()
	{
		return Module1.cpg;
	}

	/// <summary>
	/// Setting cpc to 0 makes DomainUnload skip its work. ResetUninitialized puts cpa back to 0 so
	/// that the next DomainUnload caller can win the exchange.
	/// </summary>
	internal static void ResetInitialized()
	{
		Module1.cpc = 0;
	}

	internal static void ResetUninitialized()
	{
		Module1.cpa = 0;
	}

	internal static void ResetStartupFlag()
	{
		Module1.cor = false;
	}

	/// <summary>
	/// Each of these four methods puts one progress field back to START.
	/// </summary>
	internal static void ResetFirstProgress()
	{
		Module1.cop = Progress.State.START;
	}

	internal static void ResetSecondProgress()
	{
		Module1.cox = Progress.State.START;
	}

	internal static void ResetThirdProgress()
	{
		Module1.cpf = Progress.State.START;
	}

	internal static void ResetFourthProgress()
	{
		Module1.cou = Progress.State.START;
	}

	/// <summary>
	/// dmy receives a message naming this step before dlz runs; RegisterUnloadEvents below uses the
	/// same order.
	/// </summary>
	[SecurityCritical]
	internal static unsafe void InitializeDefaultDomain(LanguageSupport* instance)
	{
		dmy((rb*)instance, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		dlz();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void RegisterUnloadEvents(LanguageSupport* instance)
	{
		dmy((rb*)instance, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(DomainUnload);
	}

	[SecurityCritical]
	internal static void InvokeAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback and clears cpe. Only when cpq is set does it call _cexit, return the
	/// startup state to uninitialized and clear cpq. cph is cleared last, and 0 is returned.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int NativeExitCallback(void* cookie)
	{
		_exit_callback();
		Module1.cpe = false;
		if (Module1.cpq)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			Module1.cpq = false;
		}
		Module1.cph = false;
		return 0;
	}

	/// <summary>
	/// Works only when cpc is nonzero. Interlocked.Exchange lets just the first caller that finds
	/// cpa at 0 go on, so repeated or concurrent unload events run the callbacks once. With cpi at
	/// 1, the decrement reaches 0 and dmq runs after _app_exit_callback; with cpi at 2, dmq is
	/// skipped.
	/// </summary>
	[PrePrepareMethod]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		if (Module1.cpc != 0 && Interlocked.Exchange(ref Module1.cpa, 1) == 0)
		{
			bool flag = Interlocked.Decrement(ref Module1.cpi) == 0;
			_app_exit_callback();
			if (flag)
			{
				dmq();
			}
		}
	}

	/// <summary>
	/// Undoes the increment from Initialize after a failed load: cpi is decremented, the exit
	/// callback runs, and dmq follows if cpi reached zero. Any failure here is rethrown through
	/// ThrowNestedModuleLoadException with innerException as the primary cause; the untyped catch
	/// passes null as the nested exception.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void Cleanup(LanguageSupport* instance, Exception innerException)
	{
		try
		{
			bool flag = Interlocked.Decrement(ref Module1.cpi) == 0;
			InvokeAppExitCallback();
			if (flag)
			{
				dmq();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// LanguageSupport is handled through its first eight bytes as a handle slot. Construct
	/// allocates an empty handle there, and Destroy frees it.
	/// </summary>
	[SecurityCritical]
	internal static unsafe LanguageSupport* Construct(LanguageSupport* instance)
	{
		Construct((rb*)instance);
		return instance;
	}

	[SecurityCritical]
	internal static unsafe void Destroy(LanguageSupport* instance)
	{
		Free((rb*)instance);
	}

	/// <summary>
	/// Runs dmn after dmy is given a message. The cpi increment and the flag sit together in the
	/// finally block of an empty try, because finally code is not interrupted by a thread abort.
	/// The flag is therefore true exactly when cpi was raised.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void Initialize(LanguageSupport* instance)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			dmy((rb*)instance, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref Module1.cpi);
				flag = true;
			}
			dmn(instance);
		}
		catch (Exception innerException)
		{
			// Cleanup decrements cpi, so it runs only when the increment happened; otherwise the
			// counter would fall below the number of loads still active.
			if (flag)
			{
				Cleanup(instance, innerException);
			}
			// The message comes from dmz on the same instance that dmy was given.
			throw new ModuleLoadException(dmz((rb*)instance), innerException);
		}
		catch
		{
			if (flag)
			{
				Cleanup(instance, null);
			}
			throw new ModuleLoadException(dmz((rb*)instance), null);
		}
	}

	/// <summary>
	/// Performs the same empty-handle allocation as the lw and lv overloads; Free below releases
	/// the handle and zeroes the slot.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe rb* Construct(rb* handle)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*checked((long*)handle) = (long)value.ToPointer();
		return handle;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void Free(rb* handle)
	{
		IntPtr intPtr = new IntPtr(*checked((long*)handle));
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*checked((long*)handle) = 0L;
	}
}
