/*
 * Binds one index of a pendant joystick axis to a motion axis and keeps its enabled state in step
 * with the joystick and the pendant. The constructor checks that the index belongs to the
 * joystick. The enable setter pushes each change to both the joystick and the pendant, and
 * Initialize only raises a flag.
 */
using System;

using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
	public class CanPendentAxis : IPendentAxis
	{
		private string label;
		private CanJoystickAxis joystickAxis;
		private int joystickAxisIndex;
		private IAxis motionAxis;
		private bool isInitialized;
		private bool isEnabled;
		private CanPendent pendent;

		public CanPendentAxis(IAxis motionAxis, CanJoystickAxis joystickAxis, int joystickAxisIndex, CanPendent pendent)
		{
			if (motionAxis == null)
			{
				throw new ArgumentNullException("motionAxis");
			}

			if (joystickAxis == null)
			{
				throw new ArgumentNullException("joystickAxis");
			}

			if (pendent == null)
			{
				throw new ArgumentNullException("pendent");
			}

			// An index outside the joystick's own list is rejected here, so later SetEnabled calls
			// always name one of its axes.
			if (!joystickAxis.AxisIndexes.Contains(joystickAxisIndex))
			{
				throw new ArgumentException("The axis index is not part of the joystick's list", "joystickAxisIndex");
			}

			this.motionAxis = motionAxis;
			this.joystickAxis = joystickAxis;
			this.joystickAxisIndex = joystickAxisIndex;
			this.pendent = pendent;
		}

		public IJoystickAxis JoystickAxis
		{
			get
			{
				return this.joystickAxis;
			}
		}

		public string Label
		{
			get
			{
				return this.label;
			}

			set
			{
				this.label = value;
			}
		}

		public IAxis MotionAxis
		{
			get
			{
				return this.motionAxis;
			}
		}

		public bool IsInitialized
		{
			get
			{
				return this.isInitialized;
			}
		}

		public bool IsEnabled
		{
			get
			{
				return this.isEnabled;
			}

			set
			{
				// Acting only on a real change keeps repeated writes of the same value from
				// reaching the pendant; the joystick is updated before the pendant is told.
				if (this.isEnabled != value)
				{
					this.isEnabled = value;
					this.joystickAxis.SetEnabled(this.joystickAxisIndex, value);
					this.pendent.AxisEnableChange();
				}
			}
		}

		public bool WaitForJoystickZeroBeforeMove
		{
			get
			{
				return false;
			}

			set
			{
				// no-op
			}
		}

		public void Initialize()
		{
			this.isInitialized = true;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposeManaged)
		{
			if (disposeManaged)
			{
				// Only the two axis references are dropped; the objects themselves are not
				// disposed here.
				this.motionAxis = null;
				this.joystickAxis = null;
			}
		}
	}
}
