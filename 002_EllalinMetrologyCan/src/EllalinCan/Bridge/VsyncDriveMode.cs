using System.Linq;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Enumerates the references that can be used as a reference for posting VSYNC
    /// signals to the demux port.
    /// </summary>
    public enum VsyncDriveMode
    {
        /// <summary>
        /// Indicates that the source should come from the TTL vsync hardware line.
        /// </summary>
        Ttl =  0,

        /// <summary>
        /// Indicates that the source should come from the port 4 camera link channel.
        /// </summary>
        Recovered,

        /// <summary>
        /// Indicates the source should be referenced internally from the port four hardware
        /// connection.
        /// </summary>
        InternalPort4,
        
        /// <summary>
        /// Indicates the source should be referenced internally from using one of the internal
        /// sync generators.
        /// </summary>
        InternalSyncGenerator
    }
}
