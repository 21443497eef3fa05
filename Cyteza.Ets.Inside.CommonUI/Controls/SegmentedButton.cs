/*
 * A button carrying a bindable toggled flag, false until set; the button itself never changes it
 * on click.
 */
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Controls
{
    public class SegmentedButton : Button
    {
        public static readonly BindableProperty IsToggledProperty =
            BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(SegmentedButton), false);

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }
    }
}
