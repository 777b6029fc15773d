using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using TORRIVAN.Properties;

namespace TORRIVAN
{
    /// <summary>
    /// Downloads the firmware list and its files from the firmware server into the user's local
    /// application data folder, and tells which file and version belong to a chip signature. The
    /// list holds one line per firmware: "signature;version;file name".
    /// </summary>
    internal class UpdateFilesManager
    {
        private const string ListName = "firmware.txt";
        private readonly string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), UpdaterForm.appName);
        private string manualSelectedFilePath = "";

        /// <summary>
        /// The list is saved after all its files, so a saved list marks a complete download.
        /// </summary>
        internal void downloadFiles()
        {
            Directory.CreateDirectory(folder);
            using (var client = new WebClient())
            {
                var server = new Uri(Settings.Default.FirmwareServerUrl);
                string list = client.DownloadString(new Uri(server, ListName));
                foreach (string[] entry in parse(list))
                    client.DownloadFile(new Uri(server, entry[2]), Path.Combine(folder, entry[2]));
                File.WriteAllText(listPath(), list);
            }
        }

        internal DateTime lastUpdate()
        {
            if (!File.Exists(listPath()))
                throw new FileNotFoundException("No firmware has been downloaded yet.", listPath());
            return File.GetLastWriteTime(listPath());
        }

        internal bool fileForSignatureExists(string signature)
        {
            return downloadedFilePath(signature) != "";
        }

        internal string getUpdateFilePath(string signature)
        {
            return string.IsNullOrEmpty(manualSelectedFilePath) ? downloadedFilePath(signature) : manualSelectedFilePath;
        }

        internal string getUpdateVersion(string signature)
        {
            string[] entry = entryFor(signature);
            return entry == null ? "" : entry[1];
        }

        internal void setManualSelectedFilePath(string path)
        {
            manualSelectedFilePath = path;
        }

        private string downloadedFilePath(string signature)
        {
            string[] entry = entryFor(signature);
            string path = entry == null ? "" : Path.Combine(folder, entry[2]);
            return File.Exists(path) ? path : "";
        }

        private string[] entryFor(string signature)
        {
            if (!File.Exists(listPath()))
                return null;
            return parse(File.ReadAllText(listPath())).FirstOrDefault(entry => entry[0] == signature);
        }

        private string listPath()
        {
            return Path.Combine(folder, ListName);
        }

        private static IEnumerable<string[]> parse(string list)
        {
            return list.Split('\n').Select(line => line.Trim().Split(';')).Where(entry => entry.Length == 3);
        }
    }
}
