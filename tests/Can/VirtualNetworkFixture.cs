/*
 * Holds one virtual network for a test class. The constructor builds it from the sample
 * configuration, connects it and initializes it, and Dispose disconnects it before disposing the
 * bus.
 */
using System;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Can.Network.Virtual;

namespace Ellalin.Metrology.Tests.Can
{
    /// <summary>
    /// The sample virtual network, built by the factory, connected and initialized once for a test class.
    /// </summary>
    public sealed class VirtualNetworkFixture : IDisposable
    {
        public VirtualNetworkFixture()
        {
            this.Network = (VirtualCanOpenNetwork)CanTestNetwork.Make(CanTestNetwork.VirtualConfig);
            this.Network.Connect();
            this.Network.Initialize();
        }

        public VirtualCanOpenNetwork Network { get; private set; }

        public VirtualCanInterface Bus
        {
            get { return (VirtualCanInterface)this.Network.CanInterface; }
        }

        public T Node<T>(string id) where T : CanNode
        {
            // Throws InvalidCastException when the node under that key has a different driver
            // type.
            return (T)this.Network.GetCanNode(id);
        }

        public void Dispose()
        {
            this.Network.Disconnect();
            // Disconnect runs first, while the bus still exists.
            this.Bus.Dispose();
        }
    }
}
