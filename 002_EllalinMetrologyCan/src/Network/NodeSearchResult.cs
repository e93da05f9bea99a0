namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// Describes the outcome of searching for a node on the Can bus.
    /// </summary>
    public enum NodeSearchResult
    {
        /// <summary>
        /// The outcome of the search is unknown.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The node was not detected.
        /// </summary>
        NotDetected = 0,

        /// <summary>
        /// The node was not found.
        /// </summary>
        NotFound = 1,

        /// <summary>
        /// The node was found.
        /// </summary>
        Found = 2
    }
}
