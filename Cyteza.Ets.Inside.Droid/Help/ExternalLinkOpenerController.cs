/*
 * Turns a link string into an Android Uri and starts a view intent for it from the current
 * activity's application context, so another app handles the link.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Cyteza.Ets.Inside.CommonUI.Help;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Cyteza.Ets.Inside.Droid.Help.ExternalLinkOpenerController))]

namespace Cyteza.Ets.Inside.Droid.Help
{
    public class ExternalLinkOpenerController : IExternalLinkOpener
    {
        public void OpenLink(string link)
        {
            // Uri here resolves to Android.Net.Uri through the usings, not System.Uri.
            var uri = Uri.Parse(link);
            var intent = new Intent(Intent.ActionView, uri);
            // NewTask is required because the intent starts from the application context, not an
            // activity.
            intent.AddFlags(ActivityFlags.NewTask);
            // The application context is reached through the current activity, so an activity must
            // be current when this runs.
            CrossCurrentActivity.Current.Activity.ApplicationContext.StartActivity(intent);
        }
    }
}
