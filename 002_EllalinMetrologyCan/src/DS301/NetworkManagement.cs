/*
 * CANopen node ID limits: node IDs go up to 127, and 0 addresses every node.
 */
#region Using Directives

#endregion

namespace Ellalin.Metrology.Can.DS301
{
    public static class NetworkManagement
    {
        public const int MaxNodes = 127;
        public const int MaxNodeId = 127;
        public const int BroadcastNodeId = 0;
    }
}
