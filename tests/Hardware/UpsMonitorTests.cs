using System;
using Ellalin.Metrology.Hardware.Ups;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// The UPS monitor polling a UPS that misses one answer.
    /// </summary>
    public class UpsMonitorTests
    {
        /// <summary>
        /// A UPS on AC whose second poll times out; from then on it runs on battery.
        /// </summary>
        private sealed class UpsMissingOneAnswer : HardwareDevice, IUpsDevice
        {
            private int polls;

            public bool IsConnected
            {
                get { return true; }
            }

            public PowerSource GetCurrentPowerSource()
            {
                polls++;
                if (polls == 2)
                {
                    throw new UpsCommunicationErrorException("Timed out waiting for ups response.", new TimeoutException());
                }
                return polls == 1 ? PowerSource.AC : PowerSource.Battery;
            }
        }

        [Fact]
        public void ReportsTheBatteryAfterAMissedAnswer()
        {
            using (UpsMonitor monitor = new UpsMonitor())
            {
                monitor.UpsDevice = new UpsMissingOneAnswer();
                monitor.PollingInterval = 20;
                monitor.StartMonitoring();
                DeviceJobsTests.WaitFor(() => monitor.PowerSource == PowerSource.Battery);

                Assert.Equal(PowerSource.Battery, monitor.PowerSource);
                Assert.Equal(UpsMonitorStatus.Connected, monitor.Status);
            }
        }
    }
}
