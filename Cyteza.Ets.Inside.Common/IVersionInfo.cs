/*
 * Exposes the app's build number and version text from the platform.
 */
namespace Cyteza.Ets.Inside.Common.Version
{
    public interface IVersionInfo
    {
        int BuildNumber { get; }

        string InsideVersion { get; }
    }
}
