// Stand-in for the Android launcher: it does the host's part and no more. It starts the main loop
// and launches the head's activity marked MainLauncher = true; the app runs until Ctrl-C.
// Discovery is pointed at this machine (Hostname localhost), so no datagram leaves it.
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Cyteza.Ets.Inside.Discovery;
using Cyteza.Ets.Inside.Droid;

Xamarin.Forms.DependencyService.RegisterSingleton<IDiscoveryClient>(new DiscoveryClientAndroid { Hostname = "localhost" });
var launcher = typeof(MainActivity).Assembly.GetTypes()
    .Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
var looper = Looper.PrepareMainLooper();
looper.Post(() => Application.Context.StartActivity(new Intent(Application.Context, launcher)));
looper.Loop();
