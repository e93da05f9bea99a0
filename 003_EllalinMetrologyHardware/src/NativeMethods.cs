/*
 * Declares the kernel32 GetModuleFileName import. With CharSet.Auto, the Unicode entry point is
 * used on NT-based Windows.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Ellalin.Metrology.Hardware
{
	internal static class NativeMethods
	{
		[DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", CharSet = CharSet.Auto)]
		public static extern int GetModuleFileName(HandleRef hModule, StringBuilder buffer, int length);
	}
}
