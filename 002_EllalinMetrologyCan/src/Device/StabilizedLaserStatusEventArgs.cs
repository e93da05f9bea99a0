using System;

namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// <see cref="EventArgs"/> class for reporting changed <see cref="StabilizedLaserStatus"/>.
	/// </summary>
	public class StabilizedLaserStatusEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor that casts an <see cref="Int32"/> word to local <see cref="StabilizedLaserStatus"/>.
		/// </summary>
		/// <param name="statusWord">Integer status.</param>
		public StabilizedLaserStatusEventArgs( int statusWord )
		{
			m_StatusWord = new StabilizedLaserStatus( statusWord );
		}

		/// <summary>
		/// Constructor that sets a local <see cref="StabilizedLaserStatus"/>.
		/// </summary>
		/// <param name="statusWord">Status.</param>
		public StabilizedLaserStatusEventArgs( StabilizedLaserStatus statusWord )
		{
			m_StatusWord = statusWord;
		}

		private StabilizedLaserStatus m_StatusWord;
		
		/// <summary>
		/// Gets the <see cref="StabilizedLaserStatus"/>.
		/// </summary>
		public StabilizedLaserStatus StatusWord
		{
			get
			{
				return m_StatusWord;
			}
		}
	}
}
