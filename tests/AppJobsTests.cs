using System.Linq;
using Cyteza.Ets.Inside.CommonUI.Controls;
using Cyteza.Ets.Inside.CommonUI.Views;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.DeviceDiscovery;
using Cyteza.Ets.Inside.Discovery;
using Xunit;

namespace Cyteza.Ets.Inside.Tests
{
    public class AppJobsTests
    {
        [Fact]
        public void StartShowsMainPageWithDiscoveryInAutoMode()
        {
            using (var app = new AppHost())
            {
                Assert.IsType<MainPage>(app.Page);
                app.WaitFor(() => app.Find<DiscoveryDeviceSelectionView>() != null);
                var selection = app.Find<DeviceSelectionView>();
                Assert.True(app.Run(() => ((DeviceSelectionViewModel)selection.BindingContext).IsAutoMode));
                var list = app.Find<CustomListView>();
                app.WaitFor(() => list.ItemsSource.Cast<SearchResponse>().Any(r => r.ProjectName == "Project"));
            }
        }
    }
}
