namespace Ellalin.Metrology.Motion.Acs
{
    /// <summary>
    /// Represents an ACS channel type.
    /// </summary>
    public enum ChannelType
    {
        Direct = 0,
        Ethernet = 1,
        Pci = 2,
        Serial = 3
    }
}
