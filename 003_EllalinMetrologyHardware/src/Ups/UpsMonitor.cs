/*
 * Runs a background thread, started by the constructor, that sleeps on a manual-reset event which
 * StartMonitoring sets and StopMonitoring resets; while the event is set, the thread asks the
 * device for its power source once per interval. UpdateState derives the status from whether a
 * device is assigned and whether monitoring is on. OnStatusChanged and OnPowerSourceChanged store
 * a value and raise its event only when it differs from the stored one. The polling thread and
 * callers share currentSource, currentStatus and the exiting flag. Assign UpsDevice before
 * StartMonitoring, because the status is only recomputed on start and stop, and on the first successful
 * poll after a communication error.
 */
using System;
using System.Threading;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.Ups
{
    /// <summary>
    /// Monitors the status of the UPS.
    /// </summary>
    public class UpsMonitor : IDisposable
    {
        /// <summary>
        /// Milliseconds, as passed to Thread.Sleep, so the default polls once per second.
        /// </summary>
        public const int DefaultPollingInterval = 1000;

        private IUpsDevice upsDevice;
        private Thread pollingThread;
        /// <summary>
        /// Gates the polling loop: while it is reset, WaitOne blocks and no polling happens.
        /// </summary>
        private ManualResetEvent monitoringEvent;
        private bool monitoring;
        private bool exiting;
        private int pollingInterval;
        private PowerSource currentSource;
        private UpsMonitorStatus currentStatus;
        private bool isDisposed;
        private readonly object statusLock = new object();
		private static readonly ILog log = LogManager.GetLogger(typeof(UpsMonitor));

        /// <summary>
        /// Initializes a new instance of the <see cref="UpsMonitor"/> class.
        /// </summary>
        public UpsMonitor()
        {
            // Starting at NoDevice means the first UpdateState call with a device assigned raises
            // StatusChanged.
            currentStatus = UpsMonitorStatus.NoDevice;
            pollingInterval = DefaultPollingInterval;
			monitoringEvent = new ManualResetEvent(false);
			ThreadStart start = new ThreadStart(PollingThread);
			pollingThread = new Thread(start);
            pollingThread.Name = "UpsMonitor";
            // A background thread does not keep the process alive if the monitor is never
            // disposed.
            pollingThread.IsBackground = true;
            pollingThread.Start();
        }

        /// <summary>
        /// Starts the monitoring of the UPS.
        /// </summary>
        public void StartMonitoring()
        {
            monitoringEvent.Set();

            monitoring = true;
            UpdateState();
        }

        /// <summary>
        /// Stops monitoring the state of the UPS.
        /// </summary>
        public void StopMonitoring()
        {
            // The thread finishes its current poll and sleep, then blocks at the next WaitOne.
            monitoringEvent.Reset();

            monitoring = false;

            UpdateState();
        }

        /// <summary>
        /// Determines whether or not the battery is enabled based on the current power source.
        /// </summary>
        /// <returns><see langword="true"/> if the power source is the battery; otherwise, <see langword="false"/>.</returns>
        public bool IsBatteryBackupEnabled()
        {
            // Queries the device directly rather than returning the cached source, so it works
            // whether or not monitoring is active; no device or a communication error yields
            // false.
            if (UpsDevice != null)
            {
                try
                {
                    return UpsDevice.GetCurrentPowerSource() == PowerSource.Battery;
                }
                catch (UpsCommunicationErrorException)
                {
                    // ignore communication error.
                }
            }

            return false;
        }

        /// <summary>
        /// A <see cref="PowerSourceChanged"/> event is raised when the power source changes.
        /// </summary>
        public event EventHandler<PowerSourceChangedEventArgs> PowerSourceChanged;

        /// <summary>
        /// A <see cref="StatusChanged "/> event is raised when the monitoring state changes.
        /// </summary>
        public event EventHandler<UpsMonitorStatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// Gets a value indicating whether the monitor is monitoring.
        /// </summary>
        /// <value><see langword="true"/> if the monitor is monitoring; otherwise, <see langword="false"/>.</value>
        public bool IsMonitoringActive
        {
            get { return monitoring; }
        }

        /// <summary>
        /// Gets or sets the polling interval (i.e., the interval to check the UPS status).
        /// </summary>
        public int PollingInterval
        {
            get { return pollingInterval; }
            // Read on each loop pass, so a change applies after the current sleep; it also sets
            // the Dispose join timeout.
            set { pollingInterval = value; }
        }

        /// <summary>
        /// Gets the current power source.
        /// </summary>
        public PowerSource PowerSource
        {
            get { return currentSource; }
        }

        /// <summary>
        /// Gets the status of the monitor.
        /// </summary>
        public UpsMonitorStatus Status
        {
            get { return currentStatus; }
        }

        /// <summary>
        /// Gets or sets the UPS device.
        /// </summary>
        public IUpsDevice UpsDevice
        {
            get { return upsDevice; }
            set { upsDevice = value; }
        }

        // Polling thread.
        private void PollingThread()
        {
            try
            {
                // Any exception ends the thread after being logged, including the one raised by
                // Interrupt during Dispose.
                PollingThreadImp();
            }
			catch(Exception e)
			{
				log.Error("Error with UpsMonitor Thread", e);
			}
        }

    	private void PollingThreadImp()
    	{
    		// WaitOne returns true once signalled, so the loop keeps running while the event stays
    		// set.
    		while (monitoringEvent.WaitOne())
    		{
    			// Checked right after waking so that the Set in Dispose ends the thread.
    			if (exiting)
    			{
    				return; // break thread.
    			}

    			if (upsDevice != null && exiting == false)
    			{
    				// This AC default is what remains when the device call throws.
    				PowerSource source = PowerSource.AC;

    				try
    				{
    					source = UpsDevice.GetCurrentPowerSource();
    					if (currentStatus == UpsMonitorStatus.CommunicationError)
    					{
    						UpdateState();
    					}
    				}
    				catch (UpsCommunicationErrorException)
    				{
    					OnStatusChanged(new UpsMonitorStatusChangedEventArgs(UpsMonitorStatus.CommunicationError));
    				}
    				finally
    				{
    					// Only Connected lets the polled value through; any other status reports
    					// AC. After a communication error, the next successful poll restores
    					// Connected while monitoring is on.
    					if (currentStatus == UpsMonitorStatus.Connected)
    					{
							OnPowerSourceChanged(new PowerSourceChangedEventArgs(source));
    					}
    					else
    					{
    						// Always assume AC unless proven otherwise.
    						OnPowerSourceChanged(new PowerSourceChangedEventArgs(PowerSource.AC));
    					}
    				}
    			}

    			Thread.Sleep(pollingInterval);
    		}
    	}

        private void OnPowerSourceChanged(PowerSourceChangedEventArgs e)
        {
            // Two consecutive Battery polls raise the event once, on the first.
            if (currentSource != e.Source)
            {
                currentSource = e.Source;

                if (PowerSourceChanged != null)
                {
                    // Handlers run on the polling thread.
                    PowerSourceChanged(this, e);
                }
            }
        }

        private void OnStatusChanged(UpsMonitorStatusChangedEventArgs e)
        {
            bool changed = false;
            lock (statusLock)
            {
                if (currentStatus != e.Status)
                {
                    currentStatus = e.Status;
                    changed = true;
                }
            }

            if (changed)
            {
                if (StatusChanged != null)
                {
                    // Handlers run on the caller's thread for start and stop changes, and on the
                    // polling thread for communication errors.
                    StatusChanged(this, e);
                }
            }
        }

        private void UpdateState()
        {
            if (upsDevice != null)
            {
                if (monitoring)
                {
                    OnStatusChanged(new UpsMonitorStatusChangedEventArgs(UpsMonitorStatus.Connected));
                }
                else
                {
                    OnStatusChanged(new UpsMonitorStatusChangedEventArgs(UpsMonitorStatus.Disconnected));
                }
            }
            else
            {
                OnStatusChanged(new UpsMonitorStatusChangedEventArgs(UpsMonitorStatus.NoDevice));
            }
        }

        protected virtual void Dispose(bool disposeManagedResources)
        {
            // With the isDisposed flag, a second Dispose call does nothing.
            lock (this)
            {
                if (!isDisposed)
                {
                    if (disposeManagedResources)
                    {
                        exiting = true;
                        monitoringEvent.Set();
                        // With the default interval the wait is min(2000, 5000) = 2000 ms; with a
                        // 4000 ms interval it is capped at 5000 ms.
                        if (!pollingThread.Join(Math.Min(pollingInterval * 2, 5000)))
                        {
                            try
                            {
                                // Wakes a thread blocked in Sleep or WaitOne with a
                                // ThreadInterruptedException, which PollingThread catches and
                                // logs.
                                pollingThread.Interrupt();
                            }
                            catch (ThreadAbortException)
                            {
								if(log.IsDebugEnabled)
								{
				                    log.Debug("Thread aborted.");
								}
                            }
                        }
                        // Closed only after the thread has been joined or interrupted.
                        monitoringEvent.Close();
                    }

                    isDisposed = true;
                }
            }
        }

        // Implement the Dispose Pattern.
        #region IDisposable Members

        // Public.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Non-public.

        /// <summary>
        /// Finalizes an instance of the <see cref="UpsMonitor "/> class.
        /// Allows an <see cref="Object "/> to attempt to free resources and perform other cleanup operations before the <see cref="Object "/> is reclaimed by garbage collection.
        /// </summary>
        ~UpsMonitor()
        {
            // Passing false leaves the thread and event untouched, since managed objects may
            // already be finalized.
            Dispose(false);
        }

        #endregion
    }
}
