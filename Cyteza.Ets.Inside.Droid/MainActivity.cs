/*
 * Android entry activity. It initialises the current-activity plugin and Xamarin.Forms before
 * creating the app, because the app's constructor builds the container and shows a page. The
 * callback registers the Android dispatcher, cache controller, storage and version info that
 * shared code resolves through its interfaces.
 */
using Android.App;
using Android.OS;
using Autofac;
using Cyteza.Ets.Inside.Common.Platform;
using Cyteza.Ets.Inside.Common.Version;
using Cyteza.Ets.Inside.CommonUI;
using Cyteza.Ets.Inside.CommonUI.Storage;
using Cyteza.Ets.Inside.Droid.Cache;
using Cyteza.Ets.Inside.Droid.Dispatcher;
using Cyteza.Ets.Inside.Droid.Storage;
using Cyteza.Ets.Inside.Droid.Version;
using Plugin.CurrentActivity;
using Xamarin.Forms.Platform.Android;

namespace Cyteza.Ets.Inside.Droid
{
    [Activity(Label = "ETS Inside")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            LoadApplication(new App(builder =>
            {
                builder.RegisterType<DroidDispatcher>().As<IPlatformDispatcher>();
                builder.RegisterType<BrowserCacheController>().As<IBrowserCacheController>();
                builder.RegisterType<AndroidStorage>().As<IStorage>();
                builder.RegisterType<VersionInfo>().As<IVersionInfo>();
            }));
        }
    }
}
