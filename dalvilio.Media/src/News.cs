/*
 * A File type that keeps its ticker data in NSettings; the constructor does not create it, so
 * NSettings is null until assigned, and the setter stores only a different reference.
 */
using dalvilio.Extensions;
using dalvilio.IOEx.Serializing;
using NLog;

namespace dalvilio.Media
{
    public class News : File
    {
        private NewsSettings _NSettingsfield;

        public NewsSettings NSettings
        {
            get
            {
                return this._NSettingsfield;
            }
            set
            {
                if (!object.ReferenceEquals(value, this._NSettingsfield))
                {
                    this._NSettingsfield = value;
                }
            }
        }

        public News()
            : base()
        {
        }
    }
}
