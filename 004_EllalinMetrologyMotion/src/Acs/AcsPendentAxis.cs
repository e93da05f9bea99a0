/*
 * Lets a pendant drive an AcsAxis: the enable flag reads and writes the axis's JoystickEnabled
 * directly, so nothing is cached here except the label. The label is copied from the axis once,
 * when the object is built, and is then kept separately. Initialization and disposal do nothing,
 * and the object always reports itself initialized.
 */
using System;

using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Acs
{
	public class AcsPendentAxis : IPendentAxis, IDisposable
	{
		#region Constructors

		public AcsPendentAxis(AcsAxis acsAxis)
		{
			if (acsAxis == null)
			{
				throw new ArgumentNullException("acsAxis");
			}
			this.acsAxis = acsAxis;
			this.label = acsAxis.Label;
		}

		#endregion Constructors

		#region IAxis Members

		public string Label
		{
			get { return label; }
			set { label = value; }
		}

		public IAxis MotionAxis
		{
			get { return acsAxis; }
		}

		#endregion

		#region IPendentAxis Members

		public bool IsEnabled
		{
			get { return acsAxis.JoystickEnabled; }
			set { acsAxis.JoystickEnabled = value; }
		}

		/// <summary>
		/// The getter always returns false and the setter discards its value.
		/// </summary>
		public bool WaitForJoystickZeroBeforeMove
		{
			get { return false; }
			set { }
		}

		public bool IsInitialized
		{
			get { return true; }
		}

		#endregion

		#region IInitialize Members

		public void Initialize()
		{
		}

		#endregion

		#region IDispose Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposeManaged)
		{
		}

		#endregion

		#region Private Members

		private AcsAxis acsAxis;
		private string label;

		#endregion Private Members
	}
}
