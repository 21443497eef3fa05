/*
 * Turns the typed address into a connection when Connect runs; blank or unparsable text does
 * nothing.
 */
using System;
using System.Windows.Input;
using Autofac;
using Cyteza.Ets.Inside.CommonUI.Storage;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.Manual_Connection
{
    /// <summary>
    /// A typed address, "host:port" or a whole http address, becomes the connection.
    /// </summary>
    public class ManualConnectionViewModel : PageViewModelBase
    {
        public ManualConnectionViewModel(IComponentContext context) : base(context)
        {
            Connect = new Command(async () =>
            {
                if (string.IsNullOrWhiteSpace(Address))
                {
                    return;
                }
                var address = Address.Contains("://") ? Address : Uri.UriSchemeHttp + "://" + Address.Trim();
                if (Uri.TryCreate(address, UriKind.Absolute, out var fullUrl))
                {
                    await ConnectAsync(new ConnectionInfo { FullUrl = fullUrl });
                }
            });
        }

        public string Address { get; set; }

        public ICommand Connect { get; }
    }
}
