/*
 * Checks how MotionBuilder fails on bad configuration: an unknown, missing or unloadable factory
 * type, an unusable ACS address, and a program label that an ACS axis buffer lacks. It also covers
 * a virtual axis group transform other than linear. Most tests build small sections in memory with
 * Section; others edit a loaded sample file. CreateController throws on these errors, while
 * BuildController returns null, as one test shows.
 */
using System;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Acs;
using Ellalin.Metrology.Motion.Factory;
using Ellalin.Metrology.Motion.Interfaces;
using Xunit;

namespace Ellalin.Metrology.Tests.Motion
{
    /// <summary>
    /// Error paths of building motion from configuration: the factory choice, the ACS channel and
    /// programs, and the virtual axis group transform.
    /// </summary>
    public class MotionBuilderErrorTests
    {
        /// <summary>
        /// Takes keys and values alternately. An odd count throws IndexOutOfRangeException when the
        /// last key has no value.
        /// </summary>
        private static ConfigurationSection Section(string name, params string[] keysAndValues)
        {
            ConfigurationSection section = new ConfigurationSection(name);
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                section.AddKey(keysAndValues[i], keysAndValues[i + 1]);
            }

            return section;
        }

        [Fact]
        public void UnknownOrMissingFactoryTypeIsRefused()
        {
            MotionBuilder builder = new MotionBuilder();
            HardwareDeviceCollection devices = new HardwareDeviceCollection();

            MotionException unknown = Assert.Throws<MotionException>(
                () => builder.CreateController(Section("Controller", "FactoryType", "EllalinSteam"), devices));
            // The message for an unknown type is expected to mention EllalinSimulated.
            Assert.Contains("EllalinSimulated", unknown.Message);
            // With no FactoryType key, the lookup throws ParameterNotFoundException, not
            // MotionException.
            Assert.Throws<ParameterNotFoundException>(() => builder.CreateController(Section("Controller"), devices));
            // For Custom, CustomFactory names a type as "type, assembly". A type that cannot be
            // loaded gives MotionException.
            Assert.Throws<MotionException>(() => builder.CreateController(
                Section("Controller", "FactoryType", "Custom", "CustomFactory", "No.Such.Factory, No.Such.Assembly"), devices));
        }

        [Fact]
        public void BuildControllerReturnsNullWhenTheControllerCannotBeMade()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Acs.xml");
            // An address that cannot be parsed makes BuildController return null instead of
            // throwing.
            settings.GetSection("Motion/Controller").AddKey("Address", "not-an-address");

            Assert.Null(MotionTestConfig.Build(settings));
        }

        [Fact]
        public void AcsChannelRefusesABadAddressWithTheControllerErrorCode()
        {
            // 300 is outside the 0–255 range of an IPv4 octet.
            ConfigurationSection section = Section("Controller", "FactoryType", "EllalinAcs", "ChannelType", "Ethernet", "Address", "300.1.1.1");

            AcsException error = Assert.Throws<AcsException>(
                () => new MotionBuilder().CreateController(section, new HardwareDeviceCollection()));
            // The controller's error arrives as an ExternalException inner exception, and
            // AcsException carries a nonzero Code.
            Assert.IsAssignableFrom<ExternalException>(error.InnerException);
            Assert.NotEqual(0, error.Code);
        }

        [Fact]
        public void AcsAxisRefusesAProgramLabelItsBufferDoesNotHold()
        {
            using (AcsMotionController controller = (AcsMotionController)MotionTestConfig.Build("Acs.xml"))
            {
                AcsAxis y = (AcsAxis)MotionTestConfig.Axis(controller, "Y");

                // RAISE_PINS is not in Y's buffer, so the call throws at once. RECOVER_AXIS is
                // there and runs asynchronously.
                Assert.Throws<ArgumentException>(() => y.RunMotionProgram("RAISE_PINS"));
                IAsyncResult recover = y.RunMotionProgram("RECOVER_AXIS");
                Assert.True(recover.AsyncWaitHandle.WaitOne(5000));
            }
        }

        [Fact]
        public void VirtualAxisGroupRefusesATransformOtherThanLinear()
        {
            ConfigurationSettings settings = MotionTestConfig.Load("Virtual.xml");
            settings.GetSection("Motion/Controller/VirtualAxisGroups/UV/Transform").AddKey("TransformType", "Polar");

            MotionException error = Assert.Throws<MotionException>(() => new MotionBuilder().CreateController(
                settings.GetSection("Motion/Controller"), new HardwareDeviceCollection()));
            // The rejected transform type is named in the message.
            Assert.Contains("Polar", error.Message);
        }
    }
}
