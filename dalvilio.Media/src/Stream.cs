/*
 * A streamed media File type; StreamUrl starts null and is stored as given, with no check on its
 * form.
 */
namespace dalvilio.Media
{
    public class Stream : File
    {
        private string m_sStreamURL;

        public Stream()
            : base()
        {
            this.m_sStreamURL = null;
        }

        public string StreamUrl
        {
            get
            {
                return this.m_sStreamURL;
            }
            set
            {
                this.m_sStreamURL = value;
            }
        }
    }
}
