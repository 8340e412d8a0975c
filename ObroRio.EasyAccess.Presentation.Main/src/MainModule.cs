/*
 * Registers the main window's services, views, view models and navigation with Autofac, each with
 * a chosen lifetime. Most UI capabilities and common services are single shared instances. The
 * grid layout persister and the navigator get one instance per lifetime scope. Shell commands and
 * the scope bag are shared only within a scope tagged with LifetimeScopeTag. The background worker
 * proxy and the info bar service are created anew on each resolve. Component names go to
 * RegisterSeaComponent, and navigation item factories are registered once per navigation group.
 */
using System.Windows;

using GalaSoft.MvvmLight.Messaging;

using Autofac;

using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Main.Navigation;
using ObroRio.EasyAccess.Presentation.Main.ViewModels;
using ObroRio.EasyAccess.Presentation.Main.Views;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Core.Threading;
using ObroRio.EasyAccess.Presentation.Common.Commands;

namespace ObroRio.EasyAccess.Presentation.Main
{
    public class MainModule : Module
    {
        /// <summary>
        /// Tag of the main-window lifetime scope. It is also the first name passed to
        /// RegisterSeaComponent.
        /// </summary>
        public const string LifetimeScopeTag = "MainWindow";

        protected override void Load(ContainerBuilder builder)
        {
            // Wraps MVVM Light's static default messenger, so code resolving IMessenger and code
            // using Messenger.Default directly talk over the same channel.
            builder.Register(c => Messenger.Default).As<IMessenger>().SingleInstance();

            // UI Capabilities
            builder.RegisterType<GridLayoutPersister>().As<IGridLayoutPersister>().InstancePerLifetimeScope();
            // These capabilities are shared by the whole container, unlike the layout persister
            // above, which gets one instance per lifetime scope.
            builder.RegisterType<GridExporter>().As<IGridExporter>().SingleInstance();
            builder.RegisterType<GridPrintPreview>().As<IGridPrintPreview>().SingleInstance();
            builder.RegisterType<ShowVisualizationWindow>().As<IShowVisualization>().SingleInstance();
            builder.RegisterType<PrintLockingplanMatrix>().As<IPrintLockingplanMatrix>().SingleInstance();

            // Resolving inside a scope tagged LifetimeScopeTag, or any scope nested in it, returns
            // one shared instance; Autofac throws when no such tagged scope encloses the resolve.
            builder.RegisterType<ShellCommands>().As<IShellCommands>().InstancePerMatchingLifetimeScope(LifetimeScopeTag);

            builder.RegisterType<LifetimeScopeBag>().As<ILifetimeScopeBag>().InstancePerMatchingLifetimeScope(LifetimeScopeTag);

            // Common services
            builder.RegisterType<MessageBoxService>().As<IMessageBoxService>().SingleInstance();
            builder.RegisterType<DispatcherService>().As<IDispatcherService>().SingleInstance();
            builder.RegisterType<ShellFileOpen>().As<IShellFileOpen>().SingleInstance();
            builder.RegisterType<FileService>().As<IFileService>().SingleInstance();
            builder.RegisterType<UiServicesFacade>().As<IUiServicesFacade>().SingleInstance();
            // One for the program: jobs block the exit, the main window waits for them.
            builder.RegisterType<PreventExitService>().As<IPreventExitService>().SingleInstance();

            // Instance per dependency: each consumer gets its own worker proxy, so two view models
            // never share one.
            builder.RegisterType<BackgroundWorkerProxy>().As<IBackgroundWorker>().InstancePerDependency();

            // Registered only as FrameworkElement under a name, so it is reachable only by the key
            // "InfoBarMessageWithButton", and every resolve returns the same element.
            builder.RegisterType<InfoBarErrorView>().Named<FrameworkElement>("InfoBarMessageWithButton").SingleInstance();

            // The same call is made for each component name, always with this module's type and
            // false.
            builder.RegisterSeaComponent(LifetimeScopeTag, typeof(MainModule), false);
            builder.RegisterSeaComponent("Settings", typeof(MainModule), false);
            builder.RegisterSeaComponent("RemoteHelp", typeof(MainModule), false);
            builder.RegisterSeaComponent("Template", typeof(MainModule), false);
            builder.RegisterSeaComponent("Info", typeof(MainModule), false);
            builder.RegisterSeaComponent("Empty", typeof(MainModule), false);
            builder.RegisterSeaComponent("ImportExport", typeof(MainModule), false);
            builder.RegisterSeaComponent("BackupRestore", typeof(MainModule), false);
            builder.RegisterSeaComponent("BackupDetail", typeof(MainModule), false);
            builder.RegisterSeaComponent("RestoreDetail", typeof(MainModule), false);

            // One items factory per navigation group constant.
            builder.RegisterSeaNavigation<TimeNavigationItemsFactory>(NavigationGroups.TimeGroup);
            builder.RegisterSeaNavigation<JobsNavigationItemsFactory>(NavigationGroups.JobsGroup);
            builder.RegisterSeaNavigation<LoggingNavigationItemsFactory>(NavigationGroups.LoggingGroup);
            builder.RegisterSeaNavigation<SecurityNavigationItemsFactory>(NavigationGroups.SecurityGroup);
            builder.RegisterSeaNavigation<FeedbackNavigationItemsFactory>(NavigationGroups.FeedbackGroup);

            // Autofac injects the resolving scope as the navigator's ILifetimeScope, so each
            // navigator resolves its controllers from the scope it was created in.
            builder.RegisterType<Navigator>().As<INavigator>().InstancePerLifetimeScope();

            // Named plus AsImplementedInterfaces: the concrete type is reachable only by the name
            // "LoginWindow", while its interfaces resolve without a name; each resolve creates a
            // new instance.
            builder.RegisterType<LoginViewModel>().Named<LoginViewModel>("LoginWindow")
                .AsImplementedInterfaces();

            builder.RegisterType<LoginWindowView>().Named<LoginWindowView>("LoginWindow")
                .AsImplementedInterfaces();

            // Unlike the login pair, the notification view model and view are single instances, so
            // every resolve shares one object and its state.
            builder.RegisterType<NewVersionNotificationViewModel>().Named<NewVersionNotificationViewModel>("NewVersionNotificationWindow")
                .AsImplementedInterfaces().SingleInstance();

            builder.RegisterType<NewVersionNotificationWindowView>().Named<NewVersionNotificationWindowView>("NewVersionNotificationWindow")
                .AsImplementedInterfaces().SingleInstance();

            // IInfoBarService
            builder.RegisterType<Common.ViewModels.InfoBarService>().As<Common.ViewModels.IInfoBarService>().InstancePerDependency();
        }
    }
}
