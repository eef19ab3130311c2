/*
 * Marks a Word document as a File type and adds no members.
 */
namespace dalvilio.Media
{
    public class Word : File
    {
    }
}
