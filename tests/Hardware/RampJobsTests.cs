/*
 * Exercises the ramp devices of one shared, initialized sample hardware. Several tests pick a ramp
 * from a device's store, set it as the RampSpecification, call PrepareRamp, wait with
 * WaitUntilReady where the device downloads over CAN, call Start, and then read back the node's
 * registers or the axis position. Because the fixture is shared, the Triple PZT and VnPowfoc tests
 * that assert slot numbers call ClearRampCache first. MakeRampManager builds separate managers
 * from inline XML for the round-trip and refusal tests. One test rebuilds the sample manager under
 * a comma-decimal culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.Ramping;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// Scan and PMI ramps run through the ramp manager InstrumentHardwareBuilder makes from the
    /// sample rampConfig.xml, one ramp device of each kind: the axis ramp on the simulated Z axis,
    /// and the triple PZT, VnPowfoc (bridge ramp node) and PI digital ramp devices on the virtual
    /// CAN network, whose nodes answer from the dictionaries of their DCFs.
    /// </summary>
    public class RampJobsTests : IClassFixture<SampleHardware>
    {
        /// <summary>
        /// xUnit creates this once for the whole class and shares it with every test in it. Slot
        /// contents, gains and the Z position left by one test therefore carry into the next, in an
        /// order the tests must not rely on.
        /// </summary>
        private readonly InstrumentHardware hardware;

        public RampJobsTests(SampleHardware sample)
        {
            hardware = sample.Hardware;
        }

        /// <summary>
        /// Looks a device up by the DeviceId it has in the sample rampConfig.xml, such as ZRamp or
        /// PztRamp.
        /// </summary>
        private IRampDevice Device(string id)
        {
            return hardware.RampManager.RampDevices[id];
        }

        /// <summary>
        /// Polls the condition every 20 ms, at most 100 times (about 2 s in all), and returns
        /// quietly if it never holds, leaving the failure to the assertions that follow.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Makes a ramp manager from a ramp configuration holding the given ramp devices, on the
        /// sample hardware's information and devices.
        /// </summary>
        private RampManager MakeRampManager(string rampDevices)
        {
            // A new GUID in the file name, formatted without hyphens, keeps concurrent calls from
            // writing the same temp file.
            string file = Path.Combine(Path.GetTempPath(), "RampJobsTests-" + Guid.NewGuid().ToString("N") + ".xml");
            // The xsi namespace is declared on the root because the device snippets use xsi:type
            // to pick the store section class; an undeclared prefix would make the XML fail to
            // parse.
            File.WriteAllText(file, "<RampConfiguration xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" + rampDevices + "</RampConfiguration>");
            try
            {
                // The hardware information and devices come from the sample hardware, so the
                // NetworkId and NodeId values in the snippets are looked up among its devices.
                return RampManagerFactory.MakeRampManager(file, hardware.HardwareInformation, hardware.Devices);
            }
            finally
            {
                // The file is deleted whether the factory returns or throws, so the refusal tests,
                // which expect a throw, leave no file behind.
                File.Delete(file);
            }
        }

        [Fact]
        public void EveryRampDeviceKindIsInitializedWithTheHardware()
        {
            // One device id per kind: axis, triple PZT, VnPowfoc and PI digital.
            foreach (string id in new[] { "ZRamp", "PztRamp", "PowfocRamp", "DigitalRamp" })
            {
                Assert.Equal(HardwareDeviceState.Initialized, Device(id).HardwareDeviceState);
            }
        }

        [Fact]
        public void AxisRampScansFromTheStartTargetToTheEndTarget()
        {
            IRampDevice device = Device("ZRamp");
            // The scan's motion is observed on FocusZ. Z is homed first to give a known starting
            // point.
            IAxisBase z = (IAxisBase)hardware.Devices["FocusZ"];
            ((IAxis)hardware.Devices["Z"]).MoveToHome();
            double initial = z.GetActualPositionInUnit(Unit.MicroMeters);
            // NaN marks that no position has been reported yet, so the handler keeps only the
            // first position reported after subscribing.
            double start = double.NaN;
            z.PositionChanged += (s, e) => { if (double.IsNaN(start)) start = z.GetActualPositionInUnit(Unit.MicroMeters); };

            // Index 1 of the store is the ramp with a scan length of 100, as asserted below.
            device.RampSpecification = device.RampStore.GetRamps()[1].GetRampSpecification();
            device.PrepareRamp();
            device.Start();
            // Waits for motion to begin before waiting for it to end; waiting only for !IsMoving
            // could return before the axis has started.
            WaitFor(() => z.IsMoving);
            WaitFor(() => !z.IsMoving);

            Assert.Equal(100, ((ScanRampSpecification)device.RampSpecification).ScanLength);
            // With a scan length of 100, the first reported position lies 50 from where the axis
            // stood and the end lies 50 below it. Precision 1 compares to one decimal place.
            Assert.Equal(50, Math.Abs(start - initial), 1);
            Assert.Equal(initial - 50, z.GetActualPositionInUnit(Unit.MicroMeters), 1);
        }

        [Fact]
        public void AxisRampDerivedFromTheBipolarTemplateReachesItsOffsetHalfwayThroughTheScan()
        {
            IScanRamp hundred = (IScanRamp)Device("ZRamp").RampStore.GetRamps()[1];

            // The bipolar template puts the offset at half the scan: 50 of 100.
            Assert.Equal(50, hundred.ScanOffset, 6);
            // Expected time is 50 × 1000 / 5 / 60 = 50000 / 5 / 60 ≈ 166.667, compared to six
            // decimal places.
            Assert.Equal(50 * 1000.0 / 5 / 60, hundred.TimeUntilOffset, 6);
        }

        [Fact]
        public void TriplePztRampDownloadsThePmiRampFileIntoASlotAtTheSetGain()
        {
            CanTriplePztRampDevice device = (CanTriplePztRampDevice)Device("PztRamp");
            TriplePzt node = device.TriplePzt;
            // Clearing the cache empties slots that earlier tests on the shared hardware filled,
            // so this download goes to slot 1.
            device.ClearRampCache();
            CanTriplePztRamp ramp = (CanTriplePztRamp)device.RampStore.GetRamps()[0];

            device.RampSpecification = ramp.GetRampSpecification();
            // Gain 50 reaches the node as register value 2000 at (1, 1); the gain test below
            // writes 25 as 1000, i.e. 40 register counts per unit of gain.
            device.RampGain = 50;
            device.PrepareRamp();
            // The download runs after PrepareRamp, and WaitUntilReady(200) must report readiness
            // before Start is called.
            Assert.True(device.WaitUntilReady(200));
            device.Start();

            Assert.Equal(5, ((PmiRampSpecification)device.RampSpecification).Buckets);
            Assert.Equal(1u, node.GetSelectedRampRegister());
            Assert.Equal(2000u, node.GetRampGainRegister(1, 1));
            // The rate register holds the ramp's SampleClockFrequency times 1000: 2.5 × 1000 =
            // 2500.
            Assert.Equal(2500f, node.GetRampRateRegister(1));
        }

        [Fact]
        public void VnPowfocRampDownloadsTheDerivedScanRampAndStarts()
        {
            IRampDevice device = Device("PowfocRamp");
            EllalinBridgeRampNode node = (EllalinBridgeRampNode)hardware.Devices["BridgeRampNode"];
            // Cleared so the derived ramp is placed in slot 1 whatever earlier tests left in the
            // node's slots.
            device.ClearRampCache();
            RampCollection ramps = device.RampStore.GetRamps();
            // Index 1 is the derived ramp, with a scan length of 10 as asserted below.
            CanVnPowfocScanRamp derived = (CanVnPowfocScanRamp)ramps[1];

            device.RampSpecification = derived.GetRampSpecification();
            device.PrepareRamp();
            Assert.True(device.WaitUntilReady(200));
            device.Start();

            Assert.Equal(3, ramps.Count);
            Assert.Equal(10, derived.ScanLength);
            Assert.Equal(1u, node.GetSelectedRamp());
            // As for the triple PZT, the rate register is SampleClockFrequency × 1000, cast to
            // float to match the register's type.
            Assert.Equal((float)(derived.SampleClockFrequency * 1000), node.GetRampRate(1));
        }

        [Fact]
        public void VnPowfocRampStoreReadsBackTheRampSettingsItSaved()
        {
            // A VnPowfoc device on node 35 whose store holds one Comment template and one Derived
            // ramp. The Derived ramp has FPF 1.25 against the template's 0.75, plus OM and HD set
            // only on it, so a value read from the wrong entry fails.
            RampManager manager = MakeRampManager(
                "<RampDevice DeviceId=\"V\" DeviceType=\"VnPowfoc\"><ConfigDirectory>Instrument/Ramps</ConfigDirectory>"
                + "<RampStore xsi:type=\"CanVnPowfocRampStoreSection\" StoreType=\"VnPowfoc\"><Ramp RT=\"Scanning\" FN=\"VnPowfocScan.xml\">"
                + "<Comment ST=\"Swli\" SL=\"20\" CR=\"60\" FPF=\"0.75\" RS=\"1\" SC=\"1\"/>"
                + "<Derived ST=\"Btw2\" SL=\"10\" CR=\"60\" FPF=\"1.25\" RS=\"1\" SC=\"1\" OM=\"50\" HD=\"True\"/></Ramp></RampStore>"
                + "<RampConfig><Scanning><PositiveSlopeRampDirection>Upward</PositiveSlopeRampDirection></Scanning></RampConfig>"
                + "<NetworkId>CAN</NetworkId><NodeId>35</NodeId></RampDevice>");
            CanVnPowfocRampDevice device = (CanVnPowfocRampDevice)manager.RampDevices["V"];
            // The serializer is made for the concrete section class the snippet names with
            // xsi:type.
            XmlSerializer serializer = new XmlSerializer(typeof(CanVnPowfocRampStoreSection));
            StringWriter saved = new StringWriter();
            // Turns the store's ramps back into a section and serializes it to text.
            serializer.Serialize(saved, device.RampStore.ToRampStoreSection());

            RampStoreSectionBase section = (RampStoreSectionBase)serializer.Deserialize(new StringReader(saved.ToString()));
            // The store is built directly from the read-back section, outside any manager, with
            // the device's own configuration, so the asserts check only what survived the round
            // trip.
            RampCollection ramps = new CanVnPowfocRampStore("Instrument/Ramps", hardware.HardwareInformation.ConfigurationPath, section, device.Configuration).GetRamps();
            CanVnPowfocScanRamp template = (CanVnPowfocScanRamp)ramps[0];
            CanVnPowfocScanRamp derived = (CanVnPowfocScanRamp)ramps[1];

            Assert.Equal(0.75, template.ScanRate.FringesPerFrame, 6);
            Assert.Equal(1.25, derived.ScanRate.FringesPerFrame, 6);
            Assert.True(derived.IsHidden);
            Assert.Equal(50, derived.ObjectiveMagnification, 6);
            // The derived ramp's own ST of Btw2 must survive rather than be replaced; the saved
            // text is checked for it as well.
            Assert.NotEqual(ScanRampType.Btw1, derived.ScanRampType);
            Assert.Contains("ST=\"Btw2\"", saved.ToString());
        }

        [Fact]
        public void PiDigitalRampSelectsTheSlotItsRampSectionNames()
        {
            IRampDevice device = Device("DigitalRamp");
            EllalinBridgeDigitalRampNode node = (EllalinBridgeDigitalRampNode)hardware.Devices["PiDigitalRampNode"];
            // Found by scan length rather than by index. If no ramp has length 100 this stays
            // null, and the test fails at GetRampSpecification.
            PiDigitalScanRamp hundred = null;
            foreach (IRamp ramp in device.RampStore.GetRamps())
            {
                // Every ramp in this store is cast to PiDigitalScanRamp, so any other ramp kind
                // fails the test with an InvalidCastException.
                if (((PiDigitalScanRamp)ramp).ScanLength == 100) hundred = (PiDigitalScanRamp)ramp;
            }

            device.RampSpecification = hundred.GetRampSpecification();
            device.PrepareRamp();
            Assert.True(device.WaitUntilReady(200));
            device.Start();

            // The slot named in the ramp's section, 2, is the one the node selects after Start.
            Assert.Equal(2, hundred.SlotNum);
            Assert.Equal(2, node.GetSelectedRampSlot());
            Assert.Equal(0.3, hundred.RampVelocity, 6);
        }

        [Fact]
        public void VnPowfocKeepsPreparedRampsInTheirSlotsAndReusesTheLeastRecentlyStarted()
        {
            IRampDevice device = Device("PowfocRamp");
            EllalinBridgeRampNode node = (EllalinBridgeRampNode)hardware.Devices["BridgeRampNode"];
            RampCollection ramps = device.RampStore.GetRamps();
            device.ClearRampCache();
            // With two slots this order traces as follows. Ramp 0 goes to slot 1 and ramp 1 to
            // slot 2. Ramp 0 is found again in slot 1. Ramp 2 replaces ramp 1 in slot 2, because
            // ramp 0 was started more recently. Ramp 0 stays in slot 1. Result: {1, 2, 1, 2, 1}.
            int[] order = { 0, 1, 0, 2, 0 };
            uint[] slots = new uint[order.Length];

            for (int i = 0; i < order.Length; i++)
            {
                device.RampSpecification = ramps[order[i]].GetRampSpecification();
                device.PrepareRamp();
                device.Start();
                slots[i] = node.GetSelectedRamp();
                // Spaces successive starts so no two happen at the same moment, keeping the least
                // recently started ramp unambiguous.
                Thread.Sleep(2);
            }

            Assert.Equal(2, node.NumberOfRampSlots);
            Assert.Equal(new uint[] { 1, 2, 1, 2, 1 }, slots);
        }

        [Fact]
        public void TriplePztGainReachesTheNodeAtTheNextPrepareInTheSameSlot()
        {
            CanTriplePztRampDevice device = (CanTriplePztRampDevice)Device("PztRamp");
            TriplePzt node = device.TriplePzt;
            device.ClearRampCache();
            device.RampSpecification = device.RampStore.GetRamps()[0].GetRampSpecification();
            device.RampGain = 50;
            device.PrepareRamp();

            // The gain changes after the first prepare, but the register still holds 2000 until
            // the next PrepareRamp writes 25 as 1000.
            device.RampGain = 25;
            uint beforePrepare = node.GetRampGainRegister(1, 1);
            device.PrepareRamp();

            Assert.Equal(2000u, beforePrepare);
            Assert.Equal(1000u, node.GetRampGainRegister(1, 3));
            // Preparing the same ramp again keeps it in slot 1 rather than taking another slot.
            Assert.Equal(1u, node.GetSelectedRampRegister());
        }

        [Fact]
        public void RampManagerRefusesDevicesItCannotMake()
        {
            // Galvo is a DeviceType the factory cannot make; the refusal's message names it.
            const string unknownKind = "<RampDevice DeviceId=\"X\" DeviceType=\"Galvo\"><RampStore StoreType=\"None\"/></RampDevice>";
            // A triple PZT pointed at node 35, the node the VnPowfoc snippet above also uses.
            const string pztOnBridgeNode = "<RampDevice DeviceId=\"P\" DeviceType=\"TriplePzt\"><ConfigDirectory>Instrument/Ramps</ConfigDirectory>"
                + "<RampStore xsi:type=\"CanTriplePztRampStoreSection\" StoreType=\"TriplePzt\"/>"
                + "<NetworkId>CAN</NetworkId><NodeId>35</NodeId></RampDevice>";

            RampConfigurationFileException kind = Assert.Throws<RampConfigurationFileException>(() => MakeRampManager(unknownKind));
            RampConfigurationFileException node = Assert.Throws<RampConfigurationFileException>(() => MakeRampManager(pztOnBridgeNode));

            Assert.Contains("Galvo", kind.Message);
            // The factory's refusal wraps the RampingException two levels deep. If either inner
            // exception is null, the test fails with a NullReferenceException rather than on the
            // type check.
            Assert.IsType<RampingException>(node.InnerException.InnerException);
        }

        [Fact]
        public void PiDigitalRefusesARampSlotBeyondTheNodesSlots()
        {
            // FN 16 names a slot beyond the node's slots. PreValidateRamps false lets the manager
            // be built anyway, so the refusal comes only from PrepareRamp.
            RampManager manager = MakeRampManager(
                "<RampDevice DeviceId=\"D\" DeviceType=\"PiDigital\"><ConfigDirectory>Instrument/Ramps</ConfigDirectory>"
                + "<RampStore xsi:type=\"PiDigitalRampStoreSection\" StoreType=\"PiDigital\"><Ramp RT=\"Scanning\" FN=\"16\">"
                + "<Comment ST=\"Swli\" SL=\"20\" Pol=\"Positive\" CR=\"60\" FPF=\"0.25\" RS=\"1\" SC=\"1\"/></Ramp></RampStore>"
                + "<RampConfig><Scanning><PositiveSlopeRampDirection>Upward</PositiveSlopeRampDirection></Scanning>"
                + "<DigitalScanning><PreValidateRamps>false</PreValidateRamps></DigitalScanning></RampConfig>"
                + "<NetworkId>CAN</NetworkId><NodeId>39</NodeId></RampDevice>");
            IRampDevice device = manager.RampDevices["D"];
            device.RampSpecification = device.RampStore.GetRamps()[0].GetRampSpecification();

            Assert.Throws<ArgumentException>(() => device.PrepareRamp());
        }

        [Fact]
        public void ReadsTheSampleRampFilesOnAMachineWithDecimalCommas()
        {
            // de-DE writes decimals with a comma, so a parser that followed the thread culture
            // would misread values such as 2.5 and 0.25.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // A fresh manager is needed because the fixture's manager was read before the
                // culture changed.
                RampManager manager = RampManagerFactory.MakeRampManager(
                    Path.Combine(HardwareTestConfig.Root, "config", "Instrument", "rampConfig.xml"), hardware.HardwareInformation, hardware.Devices);

                Assert.Equal(2.5, ((CanTriplePztRamp)manager.RampDevices["PztRamp"].RampStore.GetRamps()[0]).SampleClockFrequency, 6);
                Assert.Equal(2.5, ((CanVnPowfocScanRamp)manager.RampDevices["PowfocRamp"].RampStore.GetRamps()[0]).SampleClockFrequency, 6);
                Assert.Equal(0.25, ((PiDigitalScanRamp)manager.RampDevices["DigitalRamp"].RampStore.GetRamps()[0]).ScanRate.FringesPerFrame, 6);
                Assert.Equal(0.25, ((AxisScanRamp)manager.RampDevices["ZRamp"].RampStore.GetRamps()[0]).ScanRate.FringesPerFrame, 6);
            }
            finally
            {
                // Restored even when an assertion fails, since the thread may run other tests
                // afterwards.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
