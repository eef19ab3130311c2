namespace dalvilio.webshot
{
    /// <summary>
    /// Generics for image sizing
    /// </summary>
    public enum SizingSettings
    {
        /// <summary>
        /// Keeps the start size for this dimension.
        /// </summary>
        None,
        /// <summary>
        /// Lets the measured size shrink below the start size but not grow past it.
        /// </summary>
        Smaller,
        Bigger,
        All
    }
    
}
