/*
 * Builds fresh sample hardware in each test instead of using the shared fixture, because these
 * tests drive it through its whole life. They check the sequence of StateChanged states from
 * initialization to shutdown, that Start before Initialize throws and leaves the state unchanged,
 * and that an unknown hardware id yields null.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// Building the sample instrument hardware and walking its hardware states.
    /// </summary>
    public class InstrumentHardwareTests
    {
        [Fact]
        public void BuildsTheSampleHardwareAndWalksItsStatesToShutdown()
        {
            using (InstrumentHardware hardware = HardwareTestConfig.Make())
            {
                List<HardwareState> states = new List<HardwareState>();
                // Records the state at each change, so the list shows the order of the
                // transitions, one for each call below.
                hardware.StateChanged += (s, e) => states.Add(hardware.State);
                Assert.Equal(HardwareState.Uninitialized, hardware.State);

                hardware.Initialize();
                hardware.Start();
                hardware.Stop();
                hardware.Shutdown();

                Assert.Equal(new[] { HardwareState.PreOperational, HardwareState.Operational, HardwareState.Stopped, HardwareState.Shutdown }, states.ToArray());
                Assert.NotNull(hardware.Devices["ObjectiveTurret"]);
                Assert.NotNull(hardware.Devices["Camera0"]);
                Assert.NotNull(hardware.Devices["ZRamp"]);
            }
        }

        [Fact]
        public void RefusesToStartBeforeInitialization()
        {
            using (InstrumentHardware hardware = HardwareTestConfig.Make())
            {
                Assert.Throws<InvalidOperationException>(() => hardware.Start());
                Assert.Equal(HardwareState.Uninitialized, hardware.State);
            }
        }

        [Fact]
        public void MakesNoHardwareForAnUnknownId()
        {
            // MakeHardware works from the loaded system information, so it is loaded first, as
            // Make does.
            HardwareTestConfig.LoadSystemInfo();

            Assert.Null(InstrumentHardwareBuilder.MakeHardware("NoSuchInstrument"));
        }
    }
}
