/*
 * Routes web view navigations to actions keyed by URL fragment, such as "#mailto".
 * ApplyNavigationHandlers drops everything from the first '?' in the fragment and looks the rest
 * up, so "#mailto?subject=a" runs the "#mailto" action with the full URL. OnNavigated passes the
 * load result through, while OnNavigating reports Success and returns whether an action ran; a
 * navigation to the web view's current URI is never routed.
 */
using System;
using System.Collections.Generic;
using Cyteza.Ets.Inside.CommonUI.Controls;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views.Browser
{
    public class NavigationHandler : INavigationHandler
    {
        private readonly IDictionary<string, Action<string, CustomWebView, WebNavigationResult>> _actions = new Dictionary<string, Action<string, CustomWebView, WebNavigationResult>>();

        /// <summary>
        /// Registering an existing fragment replaces its action, so each fragment has at most one.
        /// </summary>
        public void RegisterUri(string uri, Action<string, CustomWebView, WebNavigationResult> action)
        {
            if (_actions.ContainsKey(uri))
            {
                _actions[uri] = action;
                return;
            }

            _actions.Add(uri, action);
        }

        /// <summary>
        /// Unknown fragments are ignored.
        /// </summary>
        public void UnRegisterUri(string uri)
        {
            if (_actions.ContainsKey(uri))
            {
                _actions.Remove(uri);
            }
        }

        public void OnNavigated(string uri, CustomWebView webView, WebNavigationResult success)
        {
            ApplyNavigationHandlers(uri, (handler) =>
            {
                handler.Invoke(uri, webView, success);
            });
        }

        public bool OnNavigating(string uri, CustomWebView webView)
        {
            if (uri == webView.Uri)
            {
                return false;
            }

            var handled = false;

            ApplyNavigationHandlers(uri, (handler) =>
            {
                handler.Invoke(uri, webView, WebNavigationResult.Success);
                handled = true;
            });

            return handled;
        }

        public void ApplyNavigationHandlers(string uri, Action<Action<string, CustomWebView, WebNavigationResult>> onHandlerFound)
        {
            // Uri.Fragment keeps the leading '#', which is why keys are registered with it.
            var action = new Uri(uri).Fragment;
            var parms = action.Split('?');
            action = parms[0];

            Action<string, CustomWebView, WebNavigationResult> handler;

            if (_actions.TryGetValue(action, out handler))
            {
                onHandlerFound(handler);
            }

        }
    }
}
