using System.Threading.Tasks;

namespace Cyteza.Ets.Inside.CommonUI.Common.RecentConnection
{
    /// <summary>
    /// Contract for persisting recent connection data; the type parameter lets one store hold any
    /// serialisable shape chosen by the caller.
    /// </summary>
    public interface IRecentConnectionStorage
    {
        /// <summary>
        ///     Loads data asynchrony
        /// </summary>
        /// <typeparam name="T">object type</typeparam>
        /// <returns>Return a system task if operation is finished or an exception</returns>
        Task<T> LoadDataAsync<T>();

        /// <summary>
        ///     Save the data to a memory
        /// </summary>
        /// <typeparam name="T">Type of the data</typeparam>
        /// <param name="data">Data to save</param>
        /// <returns>Returns a task when the operation is done, else an exception</returns>
        Task SaveDataAsync<T>(T data);
    }
}
