// Stand-in for Android.Views, Android.Widget and Android.Webkit: views that hold their state and
// render nothing; the web view fetches its pages and prints the scripts it is asked to run.
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.Content;
using Android.OS;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        private readonly Dictionary<int, View> _children = new Dictionary<int, View>();

        public View(Context context)
        {
            Context = context;
        }

        public event EventHandler Click;

        public Context Context { get; }

        public int BackgroundResource { get; private set; }

        /// <summary>
        /// Hands out one view per id, made when first asked for.
        /// </summary>
        public T FindViewById<T>(int id) where T : View
        {
            // Any id yields a view of the requested type, which is made on the first request and
            // then kept, whereas Android returns null when no view with that id is in the
            // hierarchy.
            if (!_children.TryGetValue(id, out var view))
            {
                _children[id] = view = (View)Activator.CreateInstance(typeof(T), Context);
            }
            return (T)view;
        }

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public void SetBackgroundResource(int resid)
        {
            BackgroundResource = resid;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context _context;

        private LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater FromContext(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            // The resource and root are ignored and an empty ViewGroup comes back, whereas Android
            // inflates the layout resource and attaches it to root when one is given.
            return new ViewGroup(_context);
        }
    }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public enum BufferType
        {
            Normal,
            Spannable,
            Editable
        }

        public string Text { get; private set; }

        public void SetText(string text, BufferType type)
        {
            Text = text;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }
}

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public enum ClientError
    {
        Connect = -6
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
        }
    }

    public class WebView : Views.View
    {
        private static readonly HttpClient Http = new HttpClient();

        private readonly Looper _looper = Looper.MainLooper;

        private WebViewClient _client = new WebViewClient();

        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
            _client = client;
        }

        public void ClearCache(bool includeDiskFiles)
        {
            Console.WriteLine("clear cache");
        }

        /// <summary>
        /// Fetches the page and tells the client on the main thread whether it loaded.
        /// </summary>
        public async void LoadUrl(string url)
        {
            Url = url;
            string error = null;
            try
            {
                using (var response = await Http.GetAsync(url))
                {
                    response.EnsureSuccessStatusCode();
                }
            }
            catch (HttpRequestException e)
            {
                error = e.Message;
            }
            _looper.Post(() =>
            {
                if (error == null)
                {
                    Console.WriteLine($"loaded {url}");
                    _client.OnPageFinished(this, url);
                }
                else
                {
                    Console.WriteLine($"load failed {url}: {error}");
                    _client.OnReceivedError(this, ClientError.Connect, error, url);
                }
            });
        }

        /// <summary>
        /// The user following a link in the page: the client may take it over, else it loads.
        /// </summary>
        public void FollowLink(string url)
        {
            if (!_client.ShouldOverrideUrlLoading(this, url))
            {
                LoadUrl(url);
            }
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            // The script is printed but never run, and the callback gets null on the main loop,
            // whereas Android runs the script in the page and passes its JSON-encoded result.
            Console.WriteLine($"eval {script.Trim()}");
            _looper.Post(() => resultCallback?.OnReceiveValue(null));
        }
    }
}
