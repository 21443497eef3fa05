/*
 * Builds the app's dependency container and shows the first page. The shared registrations come
 * first and the platform callback runs last. That lets the platform supply interfaces the shared
 * types need, such as storage. Because Autofac lets a later registration win, it can also replace
 * a shared one.
 */
using System;
using Autofac;
using Cyteza.Ets.Inside.CommonUI.Common.RecentConnection;
using Cyteza.Ets.Inside.CommonUI.Encryption;
using Cyteza.Ets.Inside.CommonUI.HearthBeat;
using Cyteza.Ets.Inside.CommonUI.Storage;
using Cyteza.Ets.Inside.CommonUI.Views;
using Cyteza.Ets.Inside.CommonUI.Views.Browser;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection;
using Cyteza.Ets.Inside.CommonUI.Views.Scanner;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyteza.Ets.Inside.CommonUI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Builds the container from the shared registrations and the platform's, then shows MainPage.
        /// </summary>
        public App(Action<ContainerBuilder> registerPlatform)
        {
            InitializeComponent();

            var builder = new ContainerBuilder();
            builder.RegisterModule<DeviceSelectionModule>();
            builder.RegisterView<MainPage, MainPageViewModel>();
            builder.RegisterView<BrowserView, BrowserViewModel>();
            // One view manager for the whole container, so every view model that resolves it gets
            // the same instance.
            builder.RegisterType<ViewManager>().As<IViewManager>().SingleInstance();
            builder.RegisterType<NavigationHandler>().As<INavigationHandler>();
            builder.RegisterType<AlertDisplay>().As<IAlertDisplay>();
            builder.RegisterType<RecentConnectionStorage>().As<IRecentConnectionStorage>();
            // Single instance, so the main page and every connect path read and write the same
            // recent connection.
            builder.RegisterType<RecentConnectionService>().As<IRecentConnectionService>().SingleInstance();
            builder.RegisterType<KeyService>().As<IKeyService>();
            builder.RegisterType<HeartBeatService>().As<IHeartBeatService>();
            builder.RegisterType<Scanner>().As<IScanner>();
            registerPlatform(builder);

            builder.Build().Resolve<IViewManager>().SetView<MainPage>();
        }
    }
}
