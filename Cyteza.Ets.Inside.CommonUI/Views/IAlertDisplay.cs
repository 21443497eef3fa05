/*
 * Puts an awaitable alert behind an interface; AlertDisplay forwards each call to whichever page
 * is the application's main page at that moment.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views
{
    public interface IAlertDisplay
    {
        Task DisplayAlert(string title, string message, string cancel);
    }

    /// <summary>
    /// Shows the alert over the application's current page.
    /// </summary>
    public class AlertDisplay : IAlertDisplay
    {
        public Task DisplayAlert(string title, string message, string cancel)
        {
            // Application.Current and its MainPage must be set before this call; the returned task
            // completes once the alert is dismissed.
            return Application.Current.MainPage.DisplayAlert(title, message, cancel);
        }
    }
}
