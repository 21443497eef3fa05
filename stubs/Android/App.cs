// Stand-in for Android.App and Android.Content: activities, intents, the package manager.
using System;
using System.IO;
using System.Xml.Linq;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }
    }

    public class Application : Content.Context
    {
        public static Content.Context Context { get; } = new Application();

        public override Content.Context ApplicationContext => this;
    }

    public class Activity : Content.Context
    {
        private readonly Looper _looper = Looper.MainLooper;

        public Application Application => (Application)Android.App.Application.Context;

        public void RunOnUiThread(Action action)
        {
            if (_looper.IsCurrentThread)
            {
                action();
                return;
            }
            _looper.Post(action);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        internal void Launch()
        {
            OnCreate(null);
            OnResume();
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        /// <summary>
        /// The packageContext argument is ignored in this stub and only the activity type is kept,
        /// whereas Android builds the intent's component from the context's package and the class.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; }

        public Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }

    public abstract class Context : Java.Lang.Object
    {
        public virtual Context ApplicationContext => Android.App.Application.Context;

        public PackageManager PackageManager { get; } = new PackageManager();

        public string PackageName => PackageManager.Manifest.Root.Attribute("package").Value;

        /// <summary>
        /// An activity intent creates the activity on the main thread and runs OnCreate and OnResume;
        /// ACTION_VIEW is the device opening the address in its browser or mail app.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            if (intent.Action == Intent.ActionView)
            {
                Console.WriteLine($"open {intent.Data}");
                return;
            }
            Looper.MainLooper.Post(() => ((Android.App.Activity)Activator.CreateInstance(intent.Component)).Launch());
        }
    }
}

namespace Android.Content.PM
{
    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
    }

    /// <summary>
    /// Reads the app's AndroidManifest.xml, which the head copies beside its assembly.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        private static readonly XNamespace AndroidNamespace = "http://schemas.android.com/apk/res/android";

        internal XDocument Manifest => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        /// <summary>
        /// Both arguments are ignored in this stub and the version from the local manifest comes
        /// back, whereas Android looks up the named package and throws NameNotFoundException for
        /// one that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            return new PackageInfo { VersionName = Manifest.Root.Attribute(AndroidNamespace + "versionName").Value };
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
