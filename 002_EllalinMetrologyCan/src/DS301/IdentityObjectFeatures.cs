/*
 * Identity fields as bit flags; all three together make 0x7.
 */
#region Using Directives

using System;

#endregion

namespace Ellalin.Metrology.Can.DS301
{
	[Flags]
	public enum IdentityObjectFeatures
	{
		ProductCode = 0x1,
		RevisionNumber = 0x2,
		SerialNumber = 0x4
	}
}
