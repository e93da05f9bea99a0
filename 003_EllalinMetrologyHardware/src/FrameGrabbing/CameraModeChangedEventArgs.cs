using System;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
	/// <summary>
	/// Definition of event args class for the CameraModeChangedEvent.
	/// </summary>
	/// <remarks>
	/// This event can be used to notify subscribers if the current CameraMode 
	/// instance  has changed.
	/// </remarks>
	/// <example>
	/// The following code example demonstrates the use of this class.
	/// <code>
	/// void OnCameraModeChanged(object sender, CameraModeChangedEventArgs e)
	/// {
	/// 	// do something useful
	/// }
	/// </code>
	/// </example>
	/// <seealso cref="FrameGrabber"/>
	[Serializable] 
	public class CameraModeChangedEventArgs : EventArgs
	{
		CameraMode mode;
		private CameraModeChangedEventArgs() {}

		/// <summary>
		/// Constructor accepting <see cref="CameraMode"/>.
		/// </summary>
		/// <param name="mode">The newly selected <see cref="CameraMode">CameraMode</see> instance </param>
		public CameraModeChangedEventArgs(CameraMode mode) : this()
		{
			this.mode = mode;
		}

		/// <summary>
		/// Get the newly selected <see cref="CameraMode">CameraMode</see> instance.
		/// </summary>
		/// <value>A framegrabber camera mode instance.</value>
		public CameraMode Mode
		{
		  	get 
			{
				return mode;
			}
		}
	}
}
