using System;
using System.Threading;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Device
{
  /// <summary>
  /// RingSpot device.
  /// </summary>
  [ActivationFactoryAttribute("RingSpot", false)]
  public class RingSpot : DualMotorDriver
  {
    #region Private Members

    private static readonly ILog log = LogManager.GetLogger(typeof(RingSpot));

    private const int DefaultWaitTimeout = 5000;
    /// <summary>
    /// Default move timeout.
    /// </summary>
    public const int DefaultMoveTimeout = 20000;

    /// <summary>
    /// RingSpot mode.
    /// </summary>
    private RingSpotMode m_RingSpotMode;
    /// <summary>
    /// If set, current asynchronous SetRingSpotMode in progress.
    /// </summary>
    private AsyncResult m_CurrentSetModeAsyncResult;
    /// <summary>
    /// Event indicating that the current ring spot mode is the target mode.
    /// </summary>
    private ManualResetEvent m_ModeReachedEvent;
    /// <summary>
    /// Target ring spot mode for the asynchronous operation.
    /// </summary>
    private RingSpotMode m_TargetMode;

    /// <summary>
    /// Flag whether to check/cache ring spot mode.
    /// </summary>
    private bool m_UsePositionCaching = true;

    /// <summary>
    /// Motor index (1 or 2).
    /// </summary>
    private int m_MotorIndex;

    #endregion

    #region Construction / Finalization

    /// <summary>
    /// Initializes an instance of a RingSpot device.
    /// </summary>
    /// <param name="dev">DS301 device.</param>
    [CLSCompliant(false)]
    public RingSpot(IDS301Device dev)
      : base(dev)
    {
      m_MotorIndex = 2;
      m_ModeReachedEvent = new ManualResetEvent(false);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Initializes the ring spot device.
    /// </summary>
    protected override void InitializeImplementation()
    {
      base.InitializeImplementation();
      SetHardwareDeviceState(HardwareDeviceState.Ready);
    }

    /// <summary>
    /// Verifies that the device is configured correctly.
    /// </summary>
    protected override void VerifyDeviceConfiguration()
    {
      base.VerifyDeviceConfiguration();
    }

    /// <summary>
    /// Updates the local cached device state to be the current device state.
    /// </summary>
    public override void MakeDeviceStateCurrent()
    {
      if (log.IsDebugEnabled)
        log.Debug("ID: " + NodeId.ToString("X") + " MakeDeviceStateCurrent");
      base.MakeDeviceStateCurrent();

      if (m_MotorIndex == 2)
      {
        if (Motor2ModeOfOperation != Motor2ModesOfOperation.DualBrushTorque)
          throw new RingSpotException("RingSpot motor mode of operation is not supported.");
      }
      else
      {
        if ((Motor1ModeOfOperation != Motor1ModesOfOperation.BrushlessTorque) &&
            (Motor1ModeOfOperation != Motor1ModesOfOperation.BrushTorque))
          throw new RingSpotException("RingSpot motor mode of operation is not supported.");
      }
    }

    /// <summary>
    /// Invoked when motor1 module torque mode position has changed.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMotor1TorqueModePositionChanged(Int32ValueEventArgs e)
    {
      // DualMotor.Motor1TorqueModePositionChanged event.
      base.OnMotor1TorqueModePositionChanged(e);

      if (m_MotorIndex == 1)
        OnRingSpotModeChanged(new RingSpotModeChangedEventArgs((RingSpotMode)e.Value));
    }

    /// <summary>
    /// Invoked when motor2 torque mode position has changed.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMotor2TorqueModePositionChanged(Int32ValueEventArgs e)
    {
      // DualMotor.Motor2TorqueModePositionChanged event.
      base.OnMotor2TorqueModePositionChanged(e);

      if (m_MotorIndex == 2)
        OnRingSpotModeChanged(new RingSpotModeChangedEventArgs((RingSpotMode)e.Value));
    }

    /// <summary>
    /// Event invoked when Ring Spot mode has changed.
    /// </summary>
    /// <param name="e">Ring Spot mode changed event arguments.</param>
    protected void OnRingSpotModeChanged(RingSpotModeChangedEventArgs e)
    {
      if (m_RingSpotMode != e.Mode)
      {
        if (log.IsTraceEnabled)
        {
          string msg = string.Format(
            "ID:{0} OnRingSpotModeChanged - current: {1}, new: {2}",
            NodeId.ToString("X"),
            m_RingSpotMode,
            e.Mode);
          log.Trace(msg);
        }

        m_RingSpotMode = e.Mode;

        // Check if we have reached our target, if so, signal
        if (m_TargetMode == m_RingSpotMode)
        {
          m_ModeReachedEvent.Set();
          AsyncResult pending = Interlocked.Exchange(ref m_CurrentSetModeAsyncResult, null);
          if (pending != null)
            pending.SetAsCompleted(null, false);
        }

        if (RingSpotModeChanged != null)
          RingSpotModeChanged(this, e);
      }
    }

    /// <summary>
    /// Sets the current ring spot mode.
    /// </summary>
    /// <param name="mode">Ring spot mode.</param>
    public void SetRingSpotMode(RingSpotMode mode)
    {
      IAsyncResult ar = BeginSetRingSpotMode(mode, null, null);
      EndSetRingSpotMode(ar);
    }

    /// <summary>
    /// Sets the current ring spot mode asynchronously.
    /// </summary>
    /// <param name="mode">Ring spot mode.</param>
    /// <param name="callback">Async callback.</param>
    /// <param name="asyncState">Async state.</param>
    /// <returns></returns>
    public IAsyncResult BeginSetRingSpotMode(
      RingSpotMode mode, AsyncCallback callback, object asyncState)
    {
      if (log.IsDebugEnabled)
        log.Debug("BeginSetRingSpotMode mode - " + mode);

      if ((mode != Device.RingSpotMode.Spot) && (mode != Device.RingSpotMode.Ring))
        throw new ArgumentException("Cannot set ring spot mode, invalid mode.");

      // Handle the shortcut
      AsyncResult ar = new AsyncResult(callback, asyncState);
      if ((UsePositionCaching == false) || (m_RingSpotMode != mode))
      {
        // We are going to set the ring spot now, therefore the local value
        // is wrong.  By clearing it to none we will at least force it to
        // be updated when we actually make the change.
        if ((UsePositionCaching == false) && (m_RingSpotMode == mode))
          m_RingSpotMode = Device.RingSpotMode.None;

        m_CurrentSetModeAsyncResult = ar;
        SetRingSpotModeAsync(mode);
      }
      else
      {
        ar.SetAsCompleted(null, true);
      }

      return ar;
    }

    /// <summary>
    /// Completes an asynchronous operation to set the ring spot mode.
    /// </summary>
    /// <param name="asyncResult">Async result.</param>
    public void EndSetRingSpotMode(IAsyncResult asyncResult)
    {
      AsyncResult ar = (AsyncResult)asyncResult;
      try
      {
        bool completed;
        ar.EndInvoke(DefaultMoveTimeout, out completed);
        if (!completed)
        {
          string msg = string.Format(
            "Timed out waiting for ring spot device (0x{0}) move to complete.",
            NodeId.ToString("X"));
          RingSpotTimeoutException rte = new RingSpotTimeoutException(msg);
          // Signal that we've completed the operation (in this case to surface
          // as an exception).
          if (Interlocked.CompareExchange(ref m_CurrentSetModeAsyncResult, null, ar) == ar)
            ar.SetAsCompleted(rte, false);
          throw rte;
        }
      }
      finally
      {
        Interlocked.CompareExchange(ref m_CurrentSetModeAsyncResult, null, ar);
      }
    }

    /// <summary>
    /// Asynchronous form of SetRingSpotMode.
    /// </summary>
    /// <param name="mode">Mode to set.</param>
    private void SetRingSpotModeAsync(RingSpotMode mode)
    {
      // First, check if we are already there
      if (mode == m_RingSpotMode)
      {
        m_ModeReachedEvent.Set();
        return;
      }

      m_ModeReachedEvent.Reset();
      m_TargetMode = mode;
      KeypressMode currentKpmMode = GetKeypressMode();
      KeypressMode kpmMode = currentKpmMode;
      if (m_MotorIndex == 2)
      {
        if (kpmMode.IsMotor2Enabled == true)
        {
          int regVal = KeypressMode.SetMotor2Enabled(kpmMode.Register, false);
          kpmMode = new KeypressMode(regVal);
        }
      }
      else
      {
        if (kpmMode.IsMotor1Enabled == true)
        {
          int regVal = KeypressMode.SetMotor1Enabled(kpmMode.Register, false);
          kpmMode = new KeypressMode(regVal);
        }
      }

      try
      {
        if (currentKpmMode != kpmMode)
          SetKeypressMode(kpmMode);
        int current = GetRingSpotMotorCurrent();
        if (mode == Device.RingSpotMode.Spot)
          current = current * -1;

        SetRingSpotCurrent(current);
      }
      finally
      {
        if (currentKpmMode != kpmMode)
          SetKeypressMode(currentKpmMode);
      }
    }

    /// <summary>
    /// Sets the target motor current for the ring spot operation.
    /// </summary>
    /// <param name="current">RingSpot current.</param>
    private void SetRingSpotCurrent(int current)
    {
      if (m_MotorIndex == 2)
        SetMotor2Current(current);
      else
        SetMotor1Current(current);
    }

    /// <summary>
    /// Gets the maximum motor current which will be used for the ring spot operation.
    /// </summary>
    /// <returns>Maximum motor current for RingSpot ring and spot operations.</returns>
    private int GetRingSpotMotorCurrent()
    {
      int current = 0;
      if (m_MotorIndex == 2)
        current = GetMotor2MaximumCurrent();
      else
        current = GetMotor1MaximumCurrent();

      return current;
    }

    /// <summary>
    /// Locks the ring spot from moving in response to keypresses.
    /// </summary>
    public void LockRingSpot()
    {
      if (m_MotorIndex == 2)
        LockMotor2();
      else
        LockMotor1();
    }

    /// <summary>
    /// Unlocks the ring spot, allowing it to react to keypresses.
    /// </summary>
    public void UnlockRingSpot()
    {
      if (m_MotorIndex == 2)
        UnlockMotor2();
      else
        UnlockMotor1();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Indicates the current ring spot mode setting.
    /// </summary>
    public RingSpotMode RingSpotMode
    {
      get
      {
        return m_RingSpotMode;
      }
      set
      {
        SetRingSpotMode(value);
      }
    }

    /// <summary>
    /// Flag for whether to use position caching for RingSpot class (default - true)
    /// </summary>
    public bool UsePositionCaching
    {
      get
      {
        return m_UsePositionCaching;
      }
      set
      {
        m_UsePositionCaching = value;
      }
    }

    /// <summary>
    /// Indicates if ring spot is locked.
    /// </summary>
    public bool IsRingSpotLocked
    {
      get
      {
        if (m_MotorIndex == 1)
          return IsMotor1KeypressLocked;
        else
          return IsMotor2KeypressLocked;
      }
    }

    /// <summary>
    /// Indicates the ring spot motor index (1 or 2, default as 2).
    /// </summary>
    public int MotorIndex
    {
      get
      {
        return m_MotorIndex;
      }
      set
      {
        if ((value < 1) || (value > 2))
          throw new ArgumentException("RingSpot motor index is out of range.");
        m_MotorIndex = value;
      }
    }

    #endregion

    #region Public Events

    /// <summary>
    /// Event invoked when ring spot mode has changed.
    /// </summary>
    public event EventHandler<RingSpotModeChangedEventArgs> RingSpotModeChanged;

    #endregion
  }
}
