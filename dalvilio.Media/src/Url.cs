/*
 * A web page File type; PageUrl starts null and ShowScrollBars starts false.
 */
namespace dalvilio.Media
{
    public class Url : File
    {
        private string m_sURL;
        private bool _ShowScrollBars;

        public Url()
            : base()
        {
            this.m_sURL = null;
            this.ShowScrollBars = false;
            // Runs after the base constructors, so HandleTouch ends up off, as in Html.
            this.HandleTouch = false;
        }

        public bool ShowScrollBars
        {
            get
            {
                return _ShowScrollBars;
            }
            set
            {
                _ShowScrollBars = value;
            }
        }

        public string PageUrl
        {
            get
            {
                return this.m_sURL;
            }
            set
            {
                this.m_sURL = value;
            }
        }
    }
}
