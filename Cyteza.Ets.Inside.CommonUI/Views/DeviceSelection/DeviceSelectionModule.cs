/*
 * Autofac module that brings in the device discovery and manual connection modules and pairs
 * DeviceSelectionView with DeviceSelectionViewModel through the RegisterView extension.
 */
using Autofac;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.DeviceDiscovery;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.Manual_Connection;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection
{
    class DeviceSelectionModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterModule<DeviceDiscoveryModule>();
            builder.RegisterModule<ManualConnectionModule>();

            builder.RegisterView<DeviceSelectionView, DeviceSelectionViewModel>();
        }
    }
}
