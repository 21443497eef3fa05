/*
 * Lets shared code hand an action to the platform's UI thread.
 */
using System;

namespace Cyteza.Ets.Inside.Common.Platform
{
    public interface IPlatformDispatcher
    {
        void RunOnUiThread(Action asyncAction);
    }
}
