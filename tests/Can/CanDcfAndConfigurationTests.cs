/*
 * Reads and writes CANopen DCF device files and builds virtual networks from the test network
 * configuration. The tests also check the faults these report. DCF tests copy a sample file under
 * the temp path, edit its text with exact string replacements that assume \n line endings, and
 * parse the copy. Network tests go through OnNetworkWithEditedDcf, which points one node's DCF key
 * at an edited copy. That helper connects and initializes the network, runs the test, then
 * disconnects, disposes the virtual interface and deletes the copy. Factory tests patch the
 * configuration text directly and only dispose the interface.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.Dcf;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.Network.Virtual;
using Ellalin.Metrology.Common.Factory;
using Xunit;

namespace Ellalin.Metrology.Tests.Can
{
    /// <summary>
    /// DCF files and the network configuration: reading, writing, and the faults they report.
    /// </summary>
    public class CanDcfAndConfigurationTests
    {
        /// <summary>
        /// Sample DCF files sit in a Dcf folder beside the test network configuration file.
        /// </summary>
        private static string SampleDcf(string name)
        {
            return Path.Combine(Path.Combine(Path.GetDirectoryName(CanTestNetwork.ConfigPath), "Dcf"), name);
        }

        /// <summary>
        /// Runs a test on the sample virtual network, connected and initialized, whose node with the given
        /// sample DCF reads an edited copy of it instead; configText follows that node's DCF key in place of
        /// oldConfigText.
        /// </summary>
        private static void OnNetworkWithEditedDcf(string dcfName, Func<string, string> edit,
            string oldConfigText, string configText, Action<VirtualCanOpenNetwork> test)
        {
            // A GUID name keeps each test's edited copy apart from the others.
            string dcf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dcf");
            // Starts as null so that the finally block tears down only a network that was actually
            // built.
            VirtualCanOpenNetwork network = null;
            try
            {
                File.WriteAllText(dcf, edit(File.ReadAllText(SampleDcf(dcfName))));
                // The configuration text is patched by exact match: the node's quoted DCF value
                // plus oldConfigText is replaced, so both must appear in VirtualConfig exactly as
                // given.
                network = (VirtualCanOpenNetwork)CanTestNetwork.Make(CanTestNetwork.NetworkSection(CanTestNetwork.VirtualConfig,
                    "value=\"" + dcfName + "\"/>" + oldConfigText, "value=\"" + dcf + "\"/>" + configText));
                network.Connect();
                // Initialize comes after Connect; the test body expects a connected, initialized
                // network.
                network.Initialize();
                test(network);
            }
            finally
            {
                if (network != null)
                {
                    // The network is disconnected before its interface is disposed; the cast
                    // reaches Dispose on the virtual interface.
                    network.Disconnect();
                    ((VirtualCanInterface)network.CanInterface).Dispose();
                }
                File.Delete(dcf);
            }
        }

        [Fact]
        public void Dcf_ReadWrittenAndReadAgain_KeepsTheDeviceConfiguration()
        {
            // DcfReader parses the sample file directly.
            DeviceConfiguration original = new DcfReader(SampleDcf("DS401Device.dcf")).Read();
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dcf");
            try
            {
                new DcfWriter(copy).Write(original);
                // The copy is read back through the INI-based supplier, so the writer's output
                // must also parse through this other path.
                DeviceConfiguration reread = new IniFileDeviceConfigurationSupplier(copy).GetDeviceConfiguration();

                // Node 0x25 gives the COB-ID checked below: 0x180 + 0x25 = 0x1A5, the standard
                // CANopen identifier for a node's first transmit PDO.
                Assert.Equal(0x25, reread.DevCommissioning.NodeId);
                // Every variable object's index, sub-index and value must come back in the same
                // order.
                Assert.Equal(
                    original.Dictionary.VarObjects.Cast<VarObject>().Select(v => v.Index + "/" + v.SubIndex + "=" + v.ParameterValue),
                    reread.Dictionary.VarObjects.Cast<VarObject>().Select(v => v.Index + "/" + v.SubIndex + "=" + v.ParameterValue));
                PdoMap tpdo = reread.Dictionary.TransmitPdoMaps[1];
                Assert.Equal(0x1A5u, tpdo.CobId);
                // The mapping holds one 8-bit digital input (0x6000) and two entries of 0x6401.
                Assert.Equal(new[] { 0x6000, 0x6401, 0x6401 }, tpdo.PdoVarObjects.Cast<PdoVarObject>().Select(p => (int)p.MappedObject.Index));
                Assert.Equal(1, reread.Dictionary.ReceivePdoMaps.Count);
            }
            finally
            {
                File.Delete(copy);
            }
        }

        [Fact]
        public void Dcf_WithoutAnAccessType_IsRejected()
        {
            string text = File.ReadAllText(SampleDcf("LedLlc.dcf"));
            string broken = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dcf");
            try
            {
                // Removing the AccessType line from section [2001] leaves an entry the supplier
                // must reject.
                File.WriteAllText(broken, text.Replace("[2001]\nParameterName=LED Intensity\nObjectType=0x7\nDataType=0x0006\nAccessType=rw\n",
                                                       "[2001]\nParameterName=LED Intensity\nObjectType=0x7\nDataType=0x0006\n"));

                DcfException ex = Assert.Throws<DcfException>(() => new IniFileDeviceConfigurationSupplier(broken).GetDeviceConfiguration());

                // The error message names the faulty section.
                Assert.Contains("[2001]", ex.Message);
            }
            finally
            {
                File.Delete(broken);
            }
        }

        [Fact]
        public void Dcf_WithoutAManufacturerObjectList_IsRead()
        {
            string text = File.ReadAllText(SampleDcf("DS401Device.dcf"));
            string dcf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dcf");
            try
            {
                // the list is optional in a device file; this node has no manufacturer objects
                File.WriteAllText(dcf, text.Replace("[ManufacturerObjects]\nSupportedObjects=0\n\n", ""));

                DeviceConfiguration configuration = new IniFileDeviceConfigurationSupplier(dcf).GetDeviceConfiguration();

                // The device objects are still read after the optional list is removed.
                Assert.Contains(configuration.Dictionary.VarObjects.Cast<VarObject>(), v => v.Index == 0x6401);
            }
            finally
            {
                File.Delete(dcf);
            }
        }

        [Fact]
        public void Dcf_PdoMappingWithADummyEntry_KeepsItsBitsInThePdoLayout()
        {
            string text = File.ReadAllText(SampleDcf("DS401Device.dcf"));
            string dummy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dcf");
            try
            {
                // the first entry of transmit PDO 1 becomes an 8-bit dummy (data type Unsigned8, 0x0005)
                File.WriteAllText(dummy, text.Replace("DefaultValue=0x60000108", "DefaultValue=0x00050008"));

                // The PDO is looked up by its COB-ID rather than by position in the list.
                PdoMap tpdo = new IniFileDeviceConfigurationSupplier(dummy).GetDeviceConfiguration()
                    .Dictionary.TransmitPdoMaps.Cast<PdoMap>().Single(m => m.CobId == 0x1A5u);

                // The dummy takes bits 0..7 and is not listed, so the two 16-bit entries start at
                // bits 8 and 24; 8 + 16 + 16 = 40 bits gives 5 bytes.
                Assert.Equal(new[] { 8, 24 }, tpdo.PdoVarObjects.Cast<PdoVarObject>().Select(p => p.BitPosition));
                Assert.Equal(5, tpdo.SizeInBytes);
            }
            finally
            {
                File.Delete(dummy);
            }
        }

        [Fact]
        public void DictionaryEntryConverter_SignedAndOddWidthEntries_ConvertBackToTheirValueAndText()
        {
            // Values of 24, 40 and 56 bits must be sign-extended from their odd byte widths to
            // come back negative.
            Assert.Equal(-2, (int)DictionaryEntryConverter.ConvertToObject(DictionaryEntryDataType.Integer24,
                DictionaryEntryConverter.GetBytes(DictionaryEntryDataType.Integer24, "-2")));
            Assert.Equal(-3L, (long)DictionaryEntryConverter.ConvertToObject(DictionaryEntryDataType.Integer40,
                DictionaryEntryConverter.GetBytes(DictionaryEntryDataType.Integer40, "-3")));
            Assert.Equal(-4L, (long)DictionaryEntryConverter.ConvertToObject(DictionaryEntryDataType.Integer56,
                DictionaryEntryConverter.GetBytes(DictionaryEntryDataType.Integer56, "-4")));
            Assert.Equal("-2", DictionaryEntryConverter.ToString(DictionaryEntryDataType.Integer24,
                DictionaryEntryConverter.GetBytes(DictionaryEntryDataType.Integer24, "-2"), null));
            // The "x" format writes the value as hex with a 0x prefix.
            Assert.Equal("0x123456789A", DictionaryEntryConverter.ToString(DictionaryEntryDataType.Unsigned40,
                DictionaryEntryConverter.GetBytes(DictionaryEntryDataType.Unsigned40, "0x123456789A"), "x"));
            // Real64 text is written and parsed with the current culture, so both sides use the
            // same ToString.
            Assert.Equal(0.25.ToString(), DictionaryEntryConverter.ToString(DictionaryEntryDataType.Real64,
                DictionaryEntryConverter.GetBytes(DictionaryEntryDataType.Real64, 0.25.ToString()), null));
        }

        [Fact]
        public void DS401WithAnInteger8AnalogInput_ReadsANegativeInput()
        {
            // The edit raises the optional object count from 8 to 9, lists 0x6400 as entry 9, and
            // inserts its sections before [Comments]; sub-index 1 has data type 0x0002, an 8-bit
            // signed integer.
            OnNetworkWithEditedDcf("DS401Device.dcf", dcf => dcf
                .Replace("SupportedObjects=8\n", "SupportedObjects=9\n").Replace("8=0x1600\n", "8=0x1600\n9=0x6400\n")
                .Replace("[Comments]",
                    "[6400]\nParameterName=Read Analog Input 8 Bit\nObjectType=0x8\nSubNumber=2\n\n" +
                    "[6400sub0]\nParameterName=Highest sub-index supported\nObjectType=0x7\nDataType=0x0005\nAccessType=ro\nDefaultValue=1\nPDOMapping=0\n\n" +
                    "[6400sub1]\nParameterName=Read Analog Input 8 Bit 1\nObjectType=0x7\nDataType=0x0002\nAccessType=ro\nDefaultValue=0\nPDOMapping=1\n\n[Comments]"),
                "", "", network =>
                {
                    DS401Device io = (DS401Device)network.GetCanNode("DS401");
                    // 0xF6 read as a signed byte is 246 - 256 = -10.
                    io.SdoWrite(0x6400, 1, new byte[] { 0xF6 });

                    Assert.Equal(-10, io.AnalogInputRead8(1));
                });
        }

        [Fact]
        public void DS401AsSecondModuleOfAMultipleDeviceModule_RaisesInputChangesFromItsPdo()
        {
            // module 1: the device type marks a multiple device module and every profile index lies 0x800 higher
            OnNetworkWithEditedDcf("DS401Device.dcf", dcf => dcf
                .Replace("DefaultValue=0x000F0191", "DefaultValue=0x0FFF0191")
                .Replace("=0x60", "=0x68").Replace("[60", "[68")
                .Replace("=0x62", "=0x6A").Replace("[62", "[6A")
                .Replace("=0x64", "=0x6C").Replace("[64", "[6C"),
                "", "<Key name=\"ProfileNumber\" value=\"1\"/>", network =>
                {
                    DS401Device io = (DS401Device)network.GetCanNode("DS401");
                    // The event arrives on another thread, so the test waits on a signal; the
                    // handler signals only for channel 1 with input 0x04.
                    ManualResetEvent changed = new ManualResetEvent(false);
                    io.DigitalInput8Changed += (s, e) =>
                    {
                        if (e.Channel == 1 && e.Input == 0x04)
                        {
                            changed.Set();
                        }
                    };

                    // The input goes in by SDO at the shifted index 0x6800, and the change must
                    // come back as an input event through the PDO.
                    io.SdoWrite(0x6800, 1, new byte[] { 0x04 });

                    // A 5-second timeout makes a missing event fail the test instead of hanging
                    // it.
                    Assert.True(changed.WaitOne(5000));
                    Assert.Equal(0x04, io.DigitalInputRead8(1));
                });
        }

        [Fact]
        public void NDWheelTargetInAReceivePdo_MovesTheSimulatedWheel()
        {
            // the wheel takes its LLC target percent (0x2028) also from receive PDO 1
            OnNetworkWithEditedDcf("NDWheel.dcf", dcf => dcf
                .Replace("5=0x1A01\n", "5=0x1A01\n6=0x1400\n7=0x1600\n").Replace("SupportedObjects=5\n1=0x6000", "SupportedObjects=7\n1=0x6000")
                .Replace("[Comments]",
                    "[1400]\nParameterName=Receive PDO 1 Communication Parameter\nObjectType=0x9\nSubNumber=3\n\n" +
                    "[1400sub0]\nParameterName=Highest sub-index supported\nObjectType=0x7\nDataType=0x0005\nAccessType=ro\nDefaultValue=2\nPDOMapping=0\n\n" +
                    "[1400sub1]\nParameterName=COB-ID used by PDO\nObjectType=0x7\nDataType=0x0007\nAccessType=rw\nDefaultValue=0x213\nPDOMapping=0\n\n" +
                    "[1400sub2]\nParameterName=Transmission Type\nObjectType=0x7\nDataType=0x0005\nAccessType=rw\nDefaultValue=255\nPDOMapping=0\n\n" +
                    "[1600]\nParameterName=Receive PDO 1 Mapping Parameter\nObjectType=0x9\nSubNumber=2\n\n" +
                    "[1600sub0]\nParameterName=Highest sub-index supported\nObjectType=0x7\nDataType=0x0005\nAccessType=ro\nDefaultValue=1\nPDOMapping=0\n\n" +
                    "[1600sub1]\nParameterName=PDO Mapping Entry 1\nObjectType=0x7\nDataType=0x0007\nAccessType=rw\nDefaultValue=0x20280010\nPDOMapping=0\n\n[Comments]"),
                "", "", network =>
                {
                    NDWheel wheel = (NDWheel)network.GetCanNode("NDWheel");
                    ManualResetEvent moved = new ManualResetEvent(false);
                    wheel.MoveComplete += (s, e) => moved.Set();

                    // The PDO is built with COB-ID 0x200 plus the node id and 2 data bytes,
                    // matching the 16-bit mapping.
                    Pdo rpdo = new Pdo(0x200u + wheel.NodeId, 2);
                    // The target percent is turned into a wheel position and sent as a 16-bit
                    // value.
                    rpdo.Data = BitConverter.GetBytes((ushort)wheel.ConvertPercentToPosition(30));
                    wheel.TransmitPdo(rpdo);

                    Assert.True(moved.WaitOne(5000));
                });
        }

        [Fact]
        public void UCanTemperatureSensor_LimitsInTenthsOfADegree_HoldATemperatureBetweenThem()
        {
            // the process value and its limits are in tenths of a degree: 23.5 lies between 10 and 40
            OnNetworkWithEditedDcf("TemperatureSensor.dcf", dcf => dcf.Substring(0, dcf.IndexOf("[7130]")) +
                    "[7130]\nParameterName=1. AI Input PV\nObjectType=0x7\nDataType=0x0006\nAccessType=ro\n" +
                    "LowLimit=100\nHighLimit=400\nDefaultValue=235\nPDOMapping=1\n\n[Comments]\nLines=0\n",
                "\n          <Key name=\"CanNodeType\" value=\"TemperatureSensor\"/>", "<Key name=\"CanNodeType\" value=\"UCanTempSensor\"/>",
                network =>
                {
                    UCanTemperatureSensor sensor = (UCanTemperatureSensor)network.GetCanNode("TempSensor");

                    // 235 tenths of a degree read as 23.5.
                    Assert.Equal(23.5, sensor.Temperature, 3);
                    Assert.True(sensor.IsTemperatureInLimits);
                });
        }

        [Fact]
        public void NetworkFactory_SkipsANodeWhoseDcfIsMissing()
        {
            // The network is not connected here, so only the interface is disposed afterwards.
            VirtualCanOpenNetwork network = (VirtualCanOpenNetwork)CanTestNetwork.Make(CanTestNetwork.NetworkSection(
                CanTestNetwork.VirtualConfig, "\"CanCoder.dcf\"", "\"NoSuchDevice.dcf\""));
            try
            {
                // The node with the missing file is left out while the other nodes are still
                // built.
                Assert.Null(network.GetCanNode("CanCoder"));
                Assert.NotNull(network.GetCanNode("TempSensor"));
            }
            finally
            {
                ((VirtualCanInterface)network.CanInterface).Dispose();
            }
        }

        [Fact]
        public void NetworkFactory_MakesACustomNodeByItsTypeName()
        {
            // The Custom node type takes its class from the full type name in CustomType.
            VirtualCanOpenNetwork network = (VirtualCanOpenNetwork)CanTestNetwork.Make(CanTestNetwork.NetworkSection(
                CanTestNetwork.VirtualConfig,
                "<Key name=\"CanNodeType\" value=\"TemperatureSensor\"/>",
                "<Key name=\"CanNodeType\" value=\"Custom\"/><Key name=\"CustomType\" value=\"Ellalin.Metrology.Can.Device.TemperatureSensor\"/>"));
            try
            {
                Assert.IsType<TemperatureSensor>(network.GetCanNode("TempSensor"));
            }
            finally
            {
                ((VirtualCanInterface)network.CanInterface).Dispose();
            }
        }

        [Fact]
        public void NetworkFactory_RejectsAnUnknownNodeTypeAndAnUnknownErrorTracker()
        {
            // An unknown node type fails in the activation factory, while an unknown error tracker
            // fails on a type constraint.
            Assert.Throws<ActivationFactoryException>(() => CanTestNetwork.Make(CanTestNetwork.NetworkSection(
                CanTestNetwork.VirtualConfig, "value=\"TemperatureSensor\"", "value=\"NoSuchNode\"")));

            Assert.Throws<TypeConstraintException>(() => CanTestNetwork.Make(CanTestNetwork.NetworkSection(
                CanTestNetwork.VirtualConfig, "value=\"DS401ErrorTracker\"", "value=\"NoSuchErrorTracker\"")));
        }
    }
}
