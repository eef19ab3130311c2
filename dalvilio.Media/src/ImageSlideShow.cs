/*
 * Marks an image slide show as a File type and adds no members.
 */
namespace dalvilio.Media
{
    public class ImageSlideShow : File
    {
    }
}
