namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
    /// <summary>
    /// Stellt die Position des Bubble-Lippchens dar.
    /// </summary>
    public enum RichTextBubbleLip
    {
        /// <summary>
        /// None is 0, so a default-initialized value means no lip.
        /// </summary>
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
