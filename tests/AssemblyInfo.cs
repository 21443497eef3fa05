using Xunit;

// The tests share one host: the UDP discovery ports and Xamarin.Forms' static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
