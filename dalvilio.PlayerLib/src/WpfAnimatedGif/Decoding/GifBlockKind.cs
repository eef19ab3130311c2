namespace dalvilio.PlayerLib.WpfAnimatedGif.Decoding
{
    /// <summary>
    /// Represents the type of the GIF block.
    /// </summary>
    internal enum GifBlockKind
    {
        /// <summary>
        /// Control block.
        /// </summary>
        Control,

        /// <summary>
        /// Graphic-rendering block.
        /// </summary>
        GraphicRendering,

        /// <summary>
        /// Special-purpose block.
        /// </summary>
        SpecialPurpose,

        /// <summary>
        /// Other (unrecognized) block.
        /// </summary>
        Other
    }
}
