/*
 * Registered as the Android renderer for every Xamarin.Forms Button: the base call builds the
 * native control, and its padding is then zeroed; the null-conditional skips this when no native
 * control exists.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Button), typeof(Cyteza.Ets.Inside.Droid.Custom_Renderer.MyButtonRenderer))]

namespace Cyteza.Ets.Inside.Droid.Custom_Renderer
{
    class MyButtonRenderer : ButtonRenderer
    {
        public MyButtonRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            Control?.SetPadding(0, 0, 0, 0);
        }
    }
}
