using System;
using System.Globalization;

using Ellalin.Metrology.Can;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Motion.Interfaces;

using DS402 = Ellalin.Metrology.Can.DS402;

namespace Ellalin.Metrology.Motion.Can
{
	/// <summary>
	/// Profile velocity axis state.
	/// </summary>
	public class ProfileVelocityState : CanAxisState
	{
		static readonly ILog log = LogManager.GetLogger(typeof(ProfileVelocityState));

		private NumberFormatInfo numberFormatInfo;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileVelocityState"/> class.
		/// </summary>
		/// <param name="axis">An object of type CanAxis.</param>
		internal ProfileVelocityState(CanAxis axis)
			: base(axis)
		{
			this.numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

			if (axis != null)
				axis.VelocityChanged += OnAxisVelocityChanged;
		}
		#endregion


		#region CanAxisState overrides
		/// <summary>
		/// Activates this state.
		/// </summary>
		/// <param name="isHomed">Indicates if the axis is homed.</param>
		/// <remarks>Derived classes can override this method to implement 
		/// additional functionality associated with activation.</remarks>
		internal override void Activate(bool isHomed)
		{
			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " Activate");

			bool isModeCorrect = true;

			if (Axis.ds402Device.ModesOfOperationDisplay != DS402.ModesOfOperation.ProfileVelocityMode)
			{
				if (log.IsDebugEnabled)
					log.Debug("Axis Label: " + Axis.Label + " Activate - Setting mode of operation to profile velocity.");

				Axis.ds402Device.SetModeOfOperation(DS402.ModesOfOperation.ProfileVelocityMode);
				isModeCorrect = false;
			}

			if (Axis.ds402Device.State != 39)
			{
				if (log.IsDebugEnabled)
					log.Debug("Activate - Axis Label: " + Axis.Label + "Setting device state to operation enable.");

				Axis.ds402Device.SetControlword(0x0f); // 0b_00001111
			}

			if (log.IsDebugEnabled)
				log.Debug("Activate - Axis Label: " + Axis.Label + "Setting target velocity to zero.");

			Axis.ds402Device.SetTargetVelocity(0);

			ushort controlWord = Axis.ds402Device.Controlword;
			byte velocityModeBits = 0x10;

			if ((controlWord & 0x130) != velocityModeBits || !isModeCorrect)
			{
				if (log.IsDebugEnabled)
					log.Debug("Activate - Axis Label: " + Axis.Label + "Clearing bits 4, 5, and 8 of controlword.");

				controlWord = (ushort)(controlWord & 65231); // 0b_11111110 11001111
				Axis.ds402Device.SetControlword(controlWord);

				if ((controlWord & 0x10) != 0x10)
				{
					if (log.IsDebugEnabled)
						log.Debug("Activate - Axis Label: " + Axis.Label + "Setting bit 4 of controlword.");

					controlWord = (ushort)(controlWord | 16); // 0b_00000000 00010000
					Axis.ds402Device.SetControlword(controlWord);
				}
			}
			else
			{
				if (log.IsDebugEnabled)
					log.Debug("Activate - Axis Label: " + Axis.Label + " controlword already set correctly, bits 5 and 8 are off, bit 4 is on.");
			}
		}

		/// <summary>
		/// Deactivates this state.
		/// </summary>
		/// <remarks>Derived classes can override this method to implement 
		/// additional functionality associated with deactivation.</remarks>
		internal override void Deactivate()
		{
		}

		/// <summary>
		/// Implement Halt for profile velocity state.
		/// </summary>
		internal override void Halt()
		{
			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " - Halt");

			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " Halting device.");

			Axis.ds402Device.Halt();

			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " Setting target velocity to zero.");

			Axis.ds402Device.SetTargetVelocity(0);

			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " Clearing halt bit.");

			ushort controlWord = (ushort)(Axis.ds402Device.Controlword & 65279); // 0b_11111110, 0b_11111111
			Axis.ds402Device.SetControlword(controlWord);
		}

		/// <summary>
		/// Moves to the specified position.
		/// </summary>
		/// <remarks>Positions are specified in device units.
		/// This method is intended for moves where the target 
		/// position is not the same as the current position.
		/// To stop moving, use the MoveToStop method. In this
		/// state, MoveAtVelocity(0) is equivalent to MoveToStop.
		/// </remarks>
		internal override void Move(int position)
		{
			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " Move: " + position.ToString(numberFormatInfo));

			Axis.ChangeState(Axis.ProfilePositionState);
			Axis.Move(position);
		}

		/// <summary>
		/// Moves asynchronously to the specified position.
		/// </summary>
		/// <remarks>Positions are specified in device units.
		/// This method is intended for moves where the target 
		/// position is not the same as the current position.
		/// To stop moving, use the MoveToStop method. In this
		/// state, MoveAtVelocity(0) is equivalent to MoveToStop.
		/// </remarks>
		internal override IAsyncResult MoveAsync(int position, AsyncCallback callback)
		{
			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " MoveAsync: " + position.ToString(numberFormatInfo));

			Axis.ChangeState(Axis.ProfilePositionState);
			return Axis.MoveAsync(position, callback);
		}

		/// <summary>
		/// Moves at the specified velocity.
		/// </summary>
		/// <remarks>Velocities are specified in device units.</remarks>
		internal override void MoveAtVelocity(int velocity)
		{
			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " MoveAtVelocity: " + velocity.ToString(numberFormatInfo));

			Axis.ds402Device.SetTargetVelocity(velocity);
		}

		/// <summary>
		/// Moves to the home position.
		/// </summary>
		internal override void MoveToHome()
		{
			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " MoveToHome()");

			Axis.ChangeState(Axis.HomingState);
			Axis.MoveToHome();
		}

		/// <summary>
		/// Moves asynchronously to the home position.
		/// </summary>
		internal override IAsyncResult MoveToHomeAsync(AsyncCallback callback)
		{
			if (log.IsDebugEnabled)
				log.Debug("Axis Label: " + Axis.Label + " MoveToHomeAsync()");

			Axis.ChangeState(Axis.HomingState);
			return Axis.MoveToHomeAsync(callback);
		}

		#endregion
		#region Event Handlers
		/// <summary>
		/// Called when axis velocity changes.
		/// </summary>
		private void OnAxisVelocityChanged(object sender, VelocityChangedEventArgs e)
		{
			try
			{
				Axis.IsMoving = (e.Velocity != 0);
			}
			catch (Exception ex)
			{
				if (log.IsInfoEnabled)
					log.Info(ExceptionFormatter.FormatDescription("Exception setting the moving flag", ex), ex);
			}
		}
		#endregion

        #region Properties

		internal override bool IsHomed
		{
			get
			{
				if (log.IsDebugEnabled)
					log.Debug("Axis Label: " + Axis.Label + " IsHomed");

				Axis.ChangeState(Axis.HomingState);
				return Axis.IsHomed;
			}
		}

		internal override AxisMoveMode MoveMode
		{
			get
			{
				if (log.IsDebugEnabled)
					log.Debug("Axis Label: " + Axis.Label + " Get MoveMode");

				Axis.ChangeState(Axis.ProfilePositionState);
				return Axis.MoveMode;
			}
			set
			{
				if (log.IsDebugEnabled)
					log.Debug("Axis Label: " + Axis.Label + " Set MoveMode: " + value.ToString());

				Axis.ChangeState(Axis.ProfilePositionState);
				Axis.MoveMode = value;
			}
		}

        #endregion
	}
}
