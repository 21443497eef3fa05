/*
 * Autofac module that registers the manual connection view with its view model bound as its
 * context.
 */
using Autofac;

namespace Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.Manual_Connection
{
    internal class ManualConnectionModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterView<ManualConnectionView, ManualConnectionViewModel>();
        }
    }
}
