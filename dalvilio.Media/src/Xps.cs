/*
 * Marks an XPS document as a File type and adds no members.
 */
namespace dalvilio.Media
{
    public class Xps : File
    {
    }
}
