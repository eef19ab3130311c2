/*
 * Marks a still image as a File type and adds no members.
 */
namespace dalvilio.Media
{
    public class Image : File
    {
    }
}
