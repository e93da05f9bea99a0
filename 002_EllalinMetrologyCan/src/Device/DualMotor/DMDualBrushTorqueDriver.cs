using System;
using System.Threading;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
	/// <summary>
	/// An intelligent motor driver for the two-way brush torque return mechanism.
	/// </summary>
	[ActivationFactory("DMDualBrushTorque", false)]
    public class DMDualBrushTorqueDriver : DualMotorDriver
	{
		#region Constants

		/// <summary>
		/// Represents the default amount of time in milliseconds to wait for brushes to go to a position.
		/// </summary>
		public const int DefaultMoveTimeout = 120000;

		private const int DefaultWaitTimeout = 5000;

		#endregion		

		#region Fields

		private int currentPosition;

		private AsyncResult currentSetModeAsyncResult;
		private ManualResetEvent modeReachedEvent;

		private int targetPosition;
		#endregion

		#region Constructor

		/// <summary>
        /// Initializes a new instance of the <see cref="DMDualBrushTorqueDriver" /> class.
		/// </summary>
		/// <param name="dev"></param>
		[CLSCompliant(false)]
        public DMDualBrushTorqueDriver(IDS301Device dev)
			: base(dev)
		{
			modeReachedEvent = new ManualResetEvent(false);
		}

		#endregion

		#region Overrides

		/// <exclude />
		protected override void InitializeImplementation()
		{
			base.InitializeImplementation();
			
			InitializeTransmitPdoProcessing();

			//Make sure motor position is defined now that init is complete
			MakeDeviceStateCurrent();
			this.SetHardwareDeviceState(HardwareDeviceState.Enabled);
		}

		/// <exclude />
		/// <summary>
        /// This method verifies the EDS configuration and must be called before the 
		/// <see cref="InitializeImplementation" /> method is called.
		/// </summary>
		protected override void VerifyDeviceConfiguration()
		{
			base.VerifyDeviceConfiguration();
		}

        #endregion

        #region CAN Notifications (PDO Object handlers)

        protected override void OnMotor2TorqueModePositionChanged(Int32ValueEventArgs e)
        {
            base.OnMotor2TorqueModePositionChanged(e);
            if (currentPosition != e.Value)
            {
                if (log.IsTraceEnabled)
                {
                    string s = string.Format("ID:{0} OnMotor2TorqueModePositionChanged - current: {1}, new: {2}", NodeId.ToString("X"), currentPosition, e.Value); 
                    log.Trace(s);

                }
                currentPosition = e.Value;
                if (targetPosition == currentPosition)
                {
                    modeReachedEvent.Set();
                    if (currentSetModeAsyncResult != null)
                    {
                        currentSetModeAsyncResult.SetAsCompleted(null, false);
                    }
                }
                if (DualBrushTorquePositionChanged != null)
                    DualBrushTorquePositionChanged(this, e);
            }
        }
        #endregion

        #region Methods

        /// <summary>
	    /// Sets the dual brush motor position to one of three discrete postions.  Timeout is
	    /// the default brush movement timeout.  Do not use this method to control an aborted brush move.
	    /// </summary>
	    /// <param name="position">The position.</param>
	    public void SetPosition(int position)
	    {
			IAsyncResult result = this.BeginSetPosition(position, null, null);
			this.EndSetPosition(result);
	    }

	    /// <summary>
	    /// Sets the dual brush motor position to one of three discrete postions.  Timeout is
	    /// the default brush movement timeout.  Do not use this method to control an aborted brush move.
	    /// </summary>
	    /// <param name="position">The position.</param>
	    /// <returns></returns>
	    public IAsyncResult BeginSetPosition(int position, AsyncCallback callback, object asyncState)
	    {
	        if (log.IsTraceEnabled)
	        {
	            log.Trace("BeginSetPosition - " + position);
	        }
	        if (position < (int)DualBrushPositions.NoTorque || position > (int)DualBrushPositions.TorqueB)
	        {
	            throw new ArgumentException("Cannot set dual brush motor position, out of range.");
	        }
	        AsyncResult result = new AsyncResult(callback, asyncState);
	        if (currentPosition != position)
	        {
	            currentSetModeAsyncResult = result;
	            this.SetPositionAsync(position);
	        }
            else
                result.SetAsCompleted(null, true);

	        return result;
	    }

	    /// <summary>
	    /// Completes an asynchronous SetPosition operation.
	    /// </summary>
	    /// <param name="asyncResult">The async result.</param>
	    public void EndSetPosition(IAsyncResult asyncResult)
	    {
	        AsyncResult result = (AsyncResult) asyncResult;
	        try
	        {
	            bool completedSynchronously;
	            result.EndInvoke(DefaultMoveTimeout, out completedSynchronously);
	            if (completedSynchronously == false)
	            {
	                String message = String.Format("Timed out waiting for (0x{0}) move to complete.", NodeId.ToString("X"));
	                MoveTimeoutException timeOut = new MoveTimeoutException(message);
	                result.SetAsCompleted(timeOut, false);
	                throw timeOut;
	            }
	        }
	        finally
	        {
                currentSetModeAsyncResult = null;
	        }
	    }

	    private void SetPositionAsync(int position)
        {
            if (position == currentPosition)
            {
                modeReachedEvent.Set();
                return;
            }
            modeReachedEvent.Reset();
            targetPosition = position;
            KeypressMode origActiveKeypressModes = this.GetKeypressMode();
            KeypressMode keypressMode = origActiveKeypressModes;

            //Disable motor2 key presses to avoid stopping motor without sending stop current order
            if (keypressMode.IsMotor2Enabled)
            {
                int newKeypressMode = KeypressMode.SetMotor2Enabled(keypressMode.Register, false);
                keypressMode = new KeypressMode(newKeypressMode);
            }

            try
            {
                if (origActiveKeypressModes != keypressMode)
                    SetKeypressMode(keypressMode);
                int current = GetMotor2MaximumCurrent();
                if (position == (int) DualBrushPositions.TorqueB)
                    current *= -1; //invert the sign of the current for TorqueB position
                SetMotor2Current(current);
            }
            finally
            {
                if (origActiveKeypressModes != keypressMode)
                    SetKeypressMode(origActiveKeypressModes);
            }
        }

	    /// <summary>
	    /// Locks the dual brush motor.
	    /// </summary>
	    public void LockDualBrushMotor()
	    {
	        this.LockMotor2();
	    }

	    /// <summary>
	    /// Unlocks the dual brush motor.
	    /// </summary>
	    public void UnlockDualBrushMotor()
	    {
	        this.UnlockMotor2();
	    }

	    #endregion

		#region Public Properties

		/// <summary>
        /// Gets or sets the dual torque brush position.
		/// </summary>
		public Int32 DualBrushTorquePosition
		{
			get { return this.currentPosition; }
			set { this.SetPosition(value); }
		}

		/// <summary>
        /// Returns true if the motor is in a position that blocks user interaction with the motor, 
        /// otherwise returns false.
		/// </summary>
		public Boolean IsMotorLocked
		{
			get { return this.IsMotor2KeypressLocked; }
		}
		#endregion

		#region Fields

		private readonly static ILog log = LogManager.GetLogger(typeof(DMDualBrushTorqueDriver));

		#endregion

		#region Events

		/// <summary>
		/// An event indicating that the dual brush torque position has changed.
		/// </summary>
		public event EventHandler<Int32ValueEventArgs> DualBrushTorquePositionChanged;

		#endregion

    }
}
