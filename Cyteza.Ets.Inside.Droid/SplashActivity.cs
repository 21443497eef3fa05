/*
 * Launcher activity with the splash theme. On each resume it initializes the ZXing platform and
 * barcode scanner on a worker thread, then opens MainActivity; NoHistory keeps the splash out of
 * the back stack.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms.Android;

namespace Cyteza.Ets.Inside.Droid
{
    [Activity(Theme = "@style/Styles.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnResume()
        {
            base.OnResume();
            var task = new Task(() =>
            {
                Platform.Init();
                MobileBarcodeScanner.Initialize(Application);
            });
            // Runs on the UI thread and runs even if initialization threw, because no continuation
            // option filters on faults.
            task.ContinueWith(t =>
            {
                StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
            }, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();
        }
    }
}
