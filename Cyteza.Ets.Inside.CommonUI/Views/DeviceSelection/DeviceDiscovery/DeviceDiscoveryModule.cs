/*
 * Registers the discovery client, taken from the Xamarin.Forms dependency service, and the
 * device-selection view with its view model in Autofac.
 */
using Autofac;

using Cyteza.Ets.Inside.Discovery;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.DeviceDiscovery
{
    internal class DeviceDiscoveryModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // SingleInstance runs this lambda once, so every resolve shares the first client
            // returned.
            builder.Register(context => DependencyService.Get<IDiscoveryClient>()).SingleInstance();
            builder.RegisterView<DiscoveryDeviceSelectionView, DiscoveryDeviceSelectionViewModel>();
        }
    }
}
