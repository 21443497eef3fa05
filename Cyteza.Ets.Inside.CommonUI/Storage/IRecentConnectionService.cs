/*
 * Declares a stored recent connection with async load and save, a reset, and a read-only
 * description.
 */
using System.Threading.Tasks;

namespace Cyteza.Ets.Inside.CommonUI.Storage
{
    public interface IRecentConnectionService
    {
        string Description { get; }

        ConnectionInfo RecentConnection { get; set; }

        Task LoadRecentConnectionAsync();

        Task SaveRecentConnectionAsync();

        void ResetConnection();
    }
}
