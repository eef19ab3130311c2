/*
 * A File type that adds only a Template string, empty by default and stored without checks.
 */
namespace dalvilio.Media
{
    public class N24News : File
    {
        private string _sTemplate = "";

        public string Template
        {
            get
            {
                return _sTemplate;
            }
            set
            {
                _sTemplate = value;
            }
        }


    }
}
