namespace Ellalin.Metrology.Common
{
    using System.IO;

    /// <summary>
    /// Finds files from a path whose file-name part holds wildcards (* and ?).
    /// </summary>
    public static class WildcardDirectoryInfo
    {
        /// <summary>
        /// Returns the files in the path's directory (the current directory when it names none)
        /// that match its file-name pattern, or an empty array when the directory does not exist.
        /// </summary>
        public static FileInfo[] GetFiles(string path)
        {
            string directory = Path.GetDirectoryName(path);
            string pattern = Path.GetFileName(path);
            DirectoryInfo info = new DirectoryInfo(string.IsNullOrEmpty(directory) ? Directory.GetCurrentDirectory() : directory);
            if (!info.Exists)
            {
                return new FileInfo[0];
            }

            return info.GetFiles(string.IsNullOrEmpty(pattern) ? "*" : pattern);
        }
    }
}
