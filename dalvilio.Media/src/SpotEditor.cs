namespace dalvilio.Media
{
    /// <summary>
    /// Marker type for content made in the spot editor.
    /// </summary>
    public class SpotEditor : File
    {
    }
}
