// Stand-in for the phone: its state is plain files in the folder named by WAMI_PHONE (default ./phone).
using System;
using System.IO;

namespace Microsoft.WindowsMobile
{
    internal static class Phone
    {
        public static string Folder
        {
            get { return Environment.GetEnvironmentVariable("WAMI_PHONE") ?? "phone"; }
        }

        /// <summary>
        /// The trimmed text of a file in the phone folder, or null when there is no such file.
        /// </summary>
        public static string Read(string folder, string name)
        {
            string path = Path.Combine(folder, name);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }

        public static void Append(string name, string line)
        {
            Directory.CreateDirectory(Folder);
            File.AppendAllText(Path.Combine(Folder, name), line + "\n");
        }
    }
}
