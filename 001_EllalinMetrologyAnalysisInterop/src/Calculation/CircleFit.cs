/*
 * Wraps a pointer to a native circle fitter for managed callers. InternalBaseFitter hands out that
 * pointer, RegionIsVoid reads and writes a flag through Module1 calls on it, and Dispose passes
 * the disposing flag on to the base class.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

using Core = Ellalin.Metrology.Analysis.Core;

using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
public partial class CircleFit : CircleFitBase
{
protected unsafe Core.Calculation.CircleFit* circleFitter;
private void ReleaseManaged()
{
}

private void ReleaseNative()
{
}

public unsafe Core.Calculation.CircleFit* InternalBaseFitter{get
{
Core.Calculation.CircleFit* ReturnCircleFit0Ptr = circleFitter;
// A null pointer is reported as an ObjectDisposedException instead of being handed out.
if (ReturnCircleFit0Ptr == null) {throw new ObjectDisposedException("CircleFit has already been disposed."); }
return ReturnCircleFit0Ptr;
}}
public unsafe bool RegionIsVoid
{
// The flag crosses as a one-byte U1 value, and the pointer is cast to the native base type for
// both calls.
[return: MarshalAs(UnmanagedType.U1)] get {return Module1.enp((Core.Calculation.CircleFitBase*)circleFitter);}[param: MarshalAs(UnmanagedType.U1)] set
{
Module1.eno((Core.Calculation.CircleFitBase*)circleFitter, value);
}}
[HandleProcessCorruptedStateExceptions]protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
if (disposing)
{
// The base disposal sits in a finally block, so it runs even if the empty try is interrupted.
try {}
finally
{
base.Dispose(true);
}
}
else
{
try {}
finally
{
base.Dispose(false);
}
}
}
}
}
