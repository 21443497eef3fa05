using System.Threading.Tasks;

namespace Cyteza.Ets.Inside.CommonUI.Storage
{
    /// <summary>
    /// Text file persistence keyed by filename; loading returns the saved text as a string.
    /// </summary>
    public interface IStorage
    {
        /// <summary>
        ///     Saves the file
        /// </summary>
        Task SaveToFileAsync(string filename, string text);

        /// <summary>
        ///     Loads the json file
        /// </summary>
        Task<string> LoadFromFileAsync(string filename);
    }
}
