// Stand-in for the Android device: its main (UI) thread, a message loop with a SynchronizationContext.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        private Thread _thread;

        /// <summary>
        /// The main loop of the app started last.
        /// </summary>
        public static Looper MainLooper { get; private set; }

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        public static Looper PrepareMainLooper()
        {
            return MainLooper = new Looper();
        }

        public void Post(Action action)
        {
            try
            {
                _queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The loop has ended: the message is dropped, as on a device whose app is gone.
            }
        }

        public void Quit()
        {
            _queue.CompleteAdding();
        }

        /// <summary>
        /// Makes the calling thread the main thread and runs its messages until Quit; an exception
        /// that escapes a message ends the app, as on a device.
        /// </summary>
        public void Loop()
        {
            _thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.WriteLine($"FATAL EXCEPTION: {e}");
                    Quit();
                }
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _looper.Post(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class Bundle : Java.Lang.Object
    {
    }
}

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
