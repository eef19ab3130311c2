/*
 * A media entry with no file content that carries only a BackgroundColor; it starts as
 * Colors.Transparent and is stored only when a different color is set.
 */
using System.Windows.Media;

namespace dalvilio.Media
{
    public class Empty : Extern.Media.MediaFileBase
    {
        private Color _BackgroundColorfield = Colors.Transparent;

        public Color BackgroundColor
        {
            get
            {
                return this._BackgroundColorfield;
            }
            set
            {
                if (!value.Equals(this._BackgroundColorfield))
                {
                    this._BackgroundColorfield = value;
                }
            }
        }
    }
}
