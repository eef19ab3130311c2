/*
 * HTML content as a File type; it adds a ShowScrollBars flag that starts false and a WebEngine
 * name that starts empty.
 */
namespace dalvilio.Media
{
    public class Html : File
    {
        private bool _ShowScrollBars = false;
        private string _WebEnginefield = string.Empty;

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


        public string WebEngine
        {
            get
            {
                return this._WebEnginefield;
            }
            set
            {
                this._WebEnginefield = value;
            }
        }

        public Html()
            : base()
        {
            // The base constructors run first, so this turns HandleTouch off afterwards.
            this.HandleTouch = false;
        }
    }
}
