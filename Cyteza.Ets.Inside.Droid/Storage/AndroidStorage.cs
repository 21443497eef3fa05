/*
 * Saves and loads text files in the app's ApplicationData folder, with the file I/O done on the
 * thread pool. A missing file loads as an empty string, so it cannot be told apart from an empty
 * saved file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Cyteza.Ets.Inside.CommonUI.Storage;

namespace Cyteza.Ets.Inside.Droid.Storage
{
    public class AndroidStorage: IStorage
    {
        private string GetAppDataPath(string filename)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), filename);
        }

        public Task SaveToFileAsync(string filename, string text)
        {
            var filePath = GetAppDataPath(filename);
            return Task.Run(() => { File.WriteAllText(filePath, text); });
        }

        public Task<string> LoadFromFileAsync(string filename)
        {
            var filePath = GetAppDataPath(filename);
            return Task.Run(() => { return !File.Exists(filePath) ? string.Empty : File.ReadAllText(filePath); });
        }
    }
}
