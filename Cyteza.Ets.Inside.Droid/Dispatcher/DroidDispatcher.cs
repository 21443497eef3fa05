/*
 * Runs an action on the UI thread of the current activity, so code on other threads can update
 * views safely.
 */
using System;
using Cyteza.Ets.Inside.Common.Platform;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Cyteza.Ets.Inside.Droid.Dispatcher.DroidDispatcher))]

namespace Cyteza.Ets.Inside.Droid.Dispatcher
{
    public class DroidDispatcher : IPlatformDispatcher
    {
        public void RunOnUiThread(Action asyncAction)
        {
            CrossCurrentActivity.Current.Activity.RunOnUiThread(asyncAction);
        }
    }
}
