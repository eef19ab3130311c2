namespace dalvilio.Media
{
    /// <summary>
    /// Marker type for PDF documents.
    /// </summary>
    public class Pdf : File
    {
    }
}
