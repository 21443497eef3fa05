/*
 * Declares a registry mapping URI strings to actions on a web view and navigation result, plus
 * navigating and navigated hooks.
 */
using System;
using Cyteza.Ets.Inside.CommonUI.Controls;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views.Browser
{
    public interface INavigationHandler
    {
        void RegisterUri(string uri, Action<string, CustomWebView, WebNavigationResult> action);

        void UnRegisterUri(string uri);

        void OnNavigated(string uri, CustomWebView webView, WebNavigationResult success);

        bool OnNavigating(string uri, CustomWebView webView);

        /// <summary>
        /// The callback receives actions of the same shape RegisterUri stores.
        /// </summary>
        void ApplyNavigationHandlers(string uri,
            Action<Action<string, CustomWebView, WebNavigationResult>> onHandlerFound);
    }
}
