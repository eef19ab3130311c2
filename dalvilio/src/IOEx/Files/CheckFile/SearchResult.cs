namespace dalvilio.IOEx.Files.CheckFile
{
    /// <summary>
    /// Class for searchresult
    /// </summary>
    public class SearchResult
    {
        /// <summary>
        /// The parameterless constructor leaves both strings null and PatternFound false. It allows
        /// the properties to be set one at a time.
        /// </summary>
        public SearchResult()
        {}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="searchpattern">searchpattern</param>
        /// <param name="searchfile">file used for search</param>
        /// <param name="patternfound">bool pattern found in file</param>
        public SearchResult(string searchpattern, string searchfile, bool patternfound)
        {
            // The values are stored exactly as passed. Nothing is checked, and null is accepted
            // for the pattern and the file.
            SearchPattern = searchpattern;
            SearchFile = searchfile;
            PatternFound = patternfound;
        }
        /// <summary>
        /// Searchpattern
        /// </summary>
        public string SearchPattern
        { get; set; }

        /// <summary>
        /// File used for search
        /// </summary>
        public string SearchFile
        { get; set; }

        /// <summary>
        /// Pattern found in file
        /// </summary>
        public bool PatternFound
        { get; set; }
    }
}
