/*
 * A code-built loading view: a running activity indicator above a centered label, stacked in the
 * vertical middle.
 */
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views.Loading_Screen
{
    /// <summary>
    /// A busy indicator with a line of text under it.
    /// </summary>
    public class LoadingScreen : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(LoadingScreen));

        public LoadingScreen()
        {
            var label = new Label { HorizontalOptions = LayoutOptions.Center };
            // Using this as the source keeps the label tied to Text even when a BindingContext is
            // inherited from the page.
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { new ActivityIndicator { IsRunning = true }, label }
            };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
