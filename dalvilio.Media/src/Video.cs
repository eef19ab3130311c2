/*
 * A video File type that adds a StartSecond offset and a StartFrameImageFileName, both stored
 * without checks.
 */
using System;

namespace dalvilio.Media
{
    public class Video : File
    {
        /// <summary>
        /// A TimeSpan that starts at zero; the setter stores any value, negative ones included.
        /// </summary>
        private System.TimeSpan _tsStartSecond = new TimeSpan(0, 0, 0);

        private string _sStartFrameImageFileName = string.Empty;

        public Video()
            : base()
        {
        }

        public System.TimeSpan StartSecond
        {
            get
            {
                return this._tsStartSecond;
            }
            set
            {
                this._tsStartSecond = value;
            }
        }

        public string StartFrameImageFileName
        {
            get
            {
                return this._sStartFrameImageFileName;
            }
            set
            {
                this._sStartFrameImageFileName = value;
            }
        }
    }
}
