using System;
using System.IO;

namespace dalvilio.IOEx.Files
{
    /// <summary>
    /// A Class containing all information about a file with a valid date as start of its name.
    /// </summary>
    public class DateFormattedFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DateFormattedFile"/> class.
        /// </summary>
        public DateFormattedFile()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DateFormattedFile"/> class.
        /// </summary>
        /// <param name="fi">A <see cref="FileInfo"/> object.</param>
        /// <param name="dt">A <see cref="DateTime"/> object.</param>
        public DateFormattedFile(FileInfo fi, DateTime dt)
        {
            // No validation is done, so fi may be null. The parameterless constructor leaves
            // FileDate at DateTime.MinValue and Fileinformation at null.
            this.Fileinformation = fi;
            this.FileDate = dt;
        }

        /// <summary>
        /// Gets or sets the fileinformation.
        /// </summary>
        public FileInfo Fileinformation { get; set; }

        /// <summary>
        /// Gets or sets the filedate based on the date in te filename.
        /// </summary>
        public DateTime FileDate { get; set; }
    }
}
