/*
 * Checks the range and feature rules of the device drivers on the shared virtual network fixture.
 * Each test fetches a typed node by its configuration key, makes one call outside what the node
 * allows, and asserts either that the call throws or that the node's state is unchanged.
 */
using System;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;
using Xunit;

namespace Ellalin.Metrology.Tests.Can
{
    /// <summary>
    /// Rules the device drivers apply before they write to a node, on the sample virtual network.
    /// </summary>
    public class CanDeviceRuleTests : IClassFixture<VirtualNetworkFixture>
    {
        private readonly VirtualNetworkFixture fixture;

        public CanDeviceRuleTests(VirtualNetworkFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void LedLevelPercent_IsScaledToTheDcfLimits_AndRefusedOutsideZeroToHundred()
        {
            LedLlc led = this.fixture.Node<LedLlc>("LedLlc");

            // Half scale is expected to land on raw level 2048. The refused 101 below must leave
            // that value in place, so the range check runs before any write to the node.
            led.SetLightLevelPercent(50);
            Assert.Equal(2048, led.GetLightLevel());

            Assert.Throws<ArgumentOutOfRangeException>(() => led.SetLightLevelPercent(101));
            Assert.Equal(2048, led.GetLightLevel());
        }

        [Fact]
        public void ObjectiveTurret_IsNotMovedBeyondItsConfiguredPositions()
        {
            DTObjectiveTurret turret = this.fixture.Node<DTObjectiveTurret>("ObjectiveTurret");
            Assert.Equal(5, turret.TurretConfiguration.Positions);
            uint desired = turret.GetDesiredObjectiveTurretPosition();

            // Position 6 is one past the five configured positions. The driver is expected to
            // ignore it without throwing, and the unchanged desired position then shows that.
            turret.Move(6);

            Assert.Equal(desired, turret.GetDesiredObjectiveTurretPosition());
        }

        [Fact]
        public void DS401_FeatureOrChannelTheNodeLacks_IsRefused()
        {
            DS401Device io = this.fixture.Node<DS401Device>("DS401");

            Assert.Throws<DeviceProfileFeatureNotSupportedException>(() => io.AnalogInputReadSIUnit(1));
            Assert.Throws<ArgumentOutOfRangeException>(() => io.DigitalInputRead16(1));
            Assert.Throws<ArgumentOutOfRangeException>(() => io.DigitalOutputWrite8(2, 0xFF));
        }

        [Fact]
        public void NDWheel_LightLevelOutsideZeroToHundred_IsRefused()
        {
            NDWheel wheel = this.fixture.Node<NDWheel>("NDWheel");

            Assert.Throws<ArgumentOutOfRangeException>(() => wheel.BeginSetLightLevel(120, null, null));
        }
    }
}
