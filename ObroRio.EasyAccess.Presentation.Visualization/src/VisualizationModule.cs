/*
 * Registers the visualization window's view, view model and controller with Autofac under the
 * VisualizationWindow name. It also registers the list, main, floor plan and thumbnail view models
 * used inside that window. Every registration here is InstancePerDependency, so each resolve
 * builds a new object. Five named SEA components and the ribbon navigation factory for the
 * visualization group are registered as well.
 */
using System.ComponentModel;
using System.Windows;

using Autofac;

using GalaSoft.MvvmLight.Messaging;

using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Visualization.Controllers;
using ObroRio.EasyAccess.Presentation.Visualization.ViewModels;
using ObroRio.EasyAccess.Presentation.Visualization.Views;

namespace ObroRio.EasyAccess.Presentation.Visualization
{
    public class VisualizationModule : Module
    {
        /// <summary>
        /// Name given to the window's view, view model and controller; resolving any of the three
        /// needs this name together with the matching service type.
        /// </summary>
        public const string LifetimeScopeTag = "VisualizationWindow";

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Views
            builder
                .RegisterType<VisualizationWindowView>()
                .Named<FrameworkElement>(LifetimeScopeTag)
                .AsImplementedInterfaces()
                .InstancePerDependency();

            // ViewModels
            builder
                .RegisterType<VisualizationWindowViewModel>()
                .Named<INotifyPropertyChanged>(LifetimeScopeTag)
                .AsImplementedInterfaces()
                .InstancePerDependency();

		    // Controllers
            builder
                .RegisterType<VisualizationWindowController>()
                .Named<Common.Controllers.IController>(LifetimeScopeTag)
                .AsImplementedInterfaces()
                .InstancePerDependency();

            // Modules

            builder.RegisterSeaComponent("EntryPointList", typeof(VisualizationModule), false);
            builder.RegisterSeaComponent("DoorGroupList", typeof(VisualizationModule), false);
            builder.RegisterSeaComponent("MessageBoard", typeof(VisualizationModule), false);
            builder.RegisterSeaComponent("HierarchyTree", typeof(VisualizationModule), false);
            builder.RegisterSeaComponent("Main", typeof(VisualizationModule), false);

            // Adds VisualizationNavigationItems as the navigation factory for the visualization
            // group, which supplies the ribbon page.
            builder.RegisterSeaNavigation<VisualizationNavigationItems>(Common.Navigation.NavigationGroups.VisualizationGroup);

            // View models registered AsSelf are resolved by their concrete type, without a name.
            builder.RegisterType<EntryPointListViewModel>()
                .AsSelf()
                .InstancePerDependency();

            builder.RegisterType<DoorGroupListViewModel>()
                .AsSelf()
                .InstancePerDependency();

            builder.RegisterType<MainViewModel>()
                .AsSelf()
                .InstancePerDependency();

            //FloorPlanView
            builder.RegisterType<FloorPlanController>()
                .Named<IFloorPlanController>("FloorPlan")
                .AsImplementedInterfaces()
                .InstancePerDependency();

            // A Messenger is named FloorPlan; because it is InstancePerDependency, each resolve by
            // that name creates a separate messenger instance.
            builder.RegisterType<Messenger>()
                .Named<IMessenger>("FloorPlan")
                .AsImplementedInterfaces()
                .InstancePerDependency();

            // Named FloorPlan as its own type and also exposed as its implemented interfaces, so
            // resolving the class itself needs the FloorPlan name.
            builder.RegisterType<FloorPlanViewModel>()
                .Named<FloorPlanViewModel>("FloorPlan")
                .AsImplementedInterfaces()
                .InstancePerDependency();

		    //Thumbnail List
            builder.RegisterType<ThumbnailListViewModel>()
                .AsSelf()
                .InstancePerDependency();
        }
    }
}
