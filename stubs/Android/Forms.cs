// Stand-in for the Xamarin.Forms Android platform, Plugin.CurrentActivity and ZXing.Net.Mobile's
// Forms part: it shows the application's main page, creates the registered renderers for its
// elements, answers alerts and runs Device's main-thread calls and timers on the main loop.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Xamarin.Forms.Application;

[assembly: ExportRenderer(typeof(ListView), typeof(Xamarin.Forms.Platform.Android.ListViewRenderer))]

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        /// <summary>
        /// Both arguments are ignored in this stub, whereas Xamarin.Forms keeps the activity as its
        /// Android context.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices(Looper.MainLooper);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        private class PlatformServices : IPlatformServices
        {
            private static readonly HttpClient Http = new HttpClient();

            private readonly Looper _looper;

            public PlatformServices(Looper looper)
            {
                _looper = looper;
            }

            public bool IsInvokeRequired => !_looper.IsCurrentThread;

            /// <summary>
            /// The theme is fixed at Light in this stub, whereas Xamarin.Forms on Android reports
            /// Dark while the device is in night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                _looper.Post(action);
            }

            public Ticker CreateTicker()
            {
                throw new NotSupportedException("no animations on this stand-in");
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                // Every named size gives 14 in this stub, whatever the size or element type,
                // whereas Xamarin.Forms on Android returns a different size for each NamedSize
                // value.
                return 14;
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return Http.GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                // This stub always throws, whereas Xamarin.Forms on Android returns the
                // application's isolated storage.
                throw new NotSupportedException();
            }

            /// <summary>
            /// The address is only printed in this stub, whereas Xamarin.Forms on Android starts an
            /// ACTION_VIEW activity for it, which opens the browser or another app that handles it.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                Console.WriteLine($"open {uri}");
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Delay(interval).ContinueWith(t => _looper.Post(() =>
                {
                    if (callback())
                    {
                        StartTimer(interval, callback);
                    }
                }));
            }

            public void QuitApplication()
            {
                _looper.Quit();
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Always zero in this stub, whereas Xamarin.Forms on Android asks the element's
                // native view to measure itself within the given constraints.
                return new SizeRequest(Size.Zero);
            }
        }
    }

    public class FormsAppCompatActivity : Activity
    {
        static FormsAppCompatActivity()
        {
            // The device's alert dialog: it shows the alert and the user presses its cancel button.
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(FormsAppCompatActivity), Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"alert {alert.Title}: {alert.Message} [{alert.Cancel}]");
                alert.SetResult(false);
            });
        }

        private Page _page;

        protected void LoadApplication(Application application)
        {
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "MainPage")
                {
                    SetPage(application.MainPage);
                }
            };
            SetPage(application.MainPage);
        }

        private void SetPage(Page page)
        {
            Console.WriteLine($"page {page.GetType().Name}");
            page.DescendantAdded += (sender, e) => CreateRenderer(e.Element);
            CreateRenderer(page);
            foreach (var element in ((IElementController)page).Descendants())
            {
                CreateRenderer(element);
            }
            page.IsPlatformEnabled = true;
            _page?.SendDisappearing();
            _page = page;
            page.SendAppearing();
        }

        private void CreateRenderer(Element element)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, this);
            if (renderer != null)
            {
                Platform.Renderers.AddOrUpdate((VisualElement)element, renderer);
                renderer.SetElement((VisualElement)element);
            }
        }
    }

    public static class Platform
    {
        internal static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers =
            new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return Renderers.TryGetValue(element, out var renderer) ? renderer : null;
        }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer
        where TView : View
        where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            Element = (TView)element;
            Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                SetNativeControl(new global::Android.Widget.Button(Context));
            }
        }
    }

    /// <summary>
    /// Shows a list as text: each time its items change it prints a row per item, the texts of the
    /// labels that the item's cell shows.
    /// </summary>
    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Views.View>
    {
        public ListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement.ItemsSource is INotifyCollectionChanged items)
            {
                items.CollectionChanged += (sender, args) => PrintRows();
            }
        }

        private void PrintRows()
        {
            Console.WriteLine($"list of {Element.ItemsSource.Cast<object>().Count()}");
            foreach (var item in Element.ItemsSource)
            {
                var cell = (ViewCell)Element.ItemTemplate.CreateContent();
                cell.BindingContext = item;
                var texts = ((IElementController)cell.View).Descendants().OfType<Label>().Select(label => label.Text);
                Console.WriteLine($"  {string.Join(" | ", texts)}");
            }
        }
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; private set; }

        public Context AppContext => global::Android.App.Application.Context;

        /// <summary>
        /// Only the activity passed here is kept and the bundle is ignored, whereas the plugin
        /// itself also registers for activity lifecycle callbacks, so that later activities replace
        /// this one as Activity.
        /// </summary>
        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}
