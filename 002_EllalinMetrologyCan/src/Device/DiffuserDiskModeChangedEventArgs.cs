/*
 * Event data holding the diffuser disk mode given at construction; Mode returns it and has no
 * setter.
 */
using System;

namespace Ellalin.Metrology.Can.Device
{
	public class DiffuserDiskModeChangedEventArgs : EventArgs
	{
		public DiffuserDiskModeChangedEventArgs(DiffuserDiskMode mode)
		{
			this.mode = mode;
		}

		private DiffuserDiskMode mode;
		public DiffuserDiskMode Mode
		{
			get
			{
				return mode;
			}
		}
	}
}
