/*
 * Reads the package version name once, at construction, and splits it on spaces into a version and
 * a build number.
 */
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Cyteza.Ets.Inside.Common.Version;

namespace Cyteza.Ets.Inside.Droid.Version
{
    class VersionInfo : IVersionInfo
    {
        private readonly PackageInfo _version;

        public VersionInfo()
        {
            _version = Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationContext.PackageName,0);
        }

        /// <summary>
        /// A version name of "2.1 345" gives 345; int.Parse throws if the last part is not numeric.
        /// </summary>
        public int BuildNumber => int.Parse(_version.VersionName.Split(' ').Last());

        public string InsideVersion => _version.VersionName.Split(' ').First();
    }
}
