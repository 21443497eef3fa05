/*
 * Lets shared code ask the platform to clear the browser cache.
 */
namespace Cyteza.Ets.Inside.Common.Platform
{
    public interface IBrowserCacheController
    {
        void ClearCache();
    }
}
