/*
 * Marks an Excel document as a File type and adds no members.
 */
namespace dalvilio.Media
{
    public class Excel : File
    {
    }
}
