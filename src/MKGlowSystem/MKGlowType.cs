namespace MKGlowSystem
{        
    /// <summary>
    /// Glow Types
    /// </summary>
    public enum MKGlowType
    {
        /// <summary>
        /// Value 0, so an unset glow type defaults to Selective.
        /// </summary>
        Selective,
        Fullscreen
    }
}
