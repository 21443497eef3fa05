/*
 * A ContentView whose Content follows a bindable property, so a binding rather than code chooses
 * the view shown.
 */
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Controls
{
    /// <summary>
    /// Shows the view bound to BindableContent.
    /// </summary>
    public class CustomContentPresenter : ContentView
    {
        /// <summary>
        /// The callback runs only when the value changes; null clears the content.
        /// </summary>
        public static readonly BindableProperty BindableContentProperty =
            BindableProperty.Create(nameof(BindableContent), typeof(View), typeof(CustomContentPresenter),
                propertyChanged: (bindable, oldValue, newValue) => ((CustomContentPresenter)bindable).Content = (View)newValue);

        public View BindableContent
        {
            get => (View)GetValue(BindableContentProperty);
            set => SetValue(BindableContentProperty, value);
        }
    }
}
