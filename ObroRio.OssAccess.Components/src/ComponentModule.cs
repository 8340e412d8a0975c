/*
 * Registers the component feature with Autofac and, once the app is initialized, with the region
 * manager. Load adds every ViewModel subclass in this assembly with attribute filtering. It also
 * adds ComponentUpdater under the name "component" as a fresh IUpdater per resolve, and
 * RemoteComponentService as one shared IRemoteComponentService. OnInitialized adds a navigation
 * entry and places the search view in two regions.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using Microsoft.Extensions.DependencyInjection;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Components.Services;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Components;

namespace ObroRio.OssAccess.Components
{
    public class ComponentModule : Autofac.Module, IModule
    {
        public void OnInitialized(IServiceProvider serviceProvider)
        {
            IRegionManager? regionManager = serviceProvider.GetService<IRegionManager>();
            // Without a region manager the navigation entry and views are silently skipped.
            if (regionManager != null)
            {
                // Register "Component" navigation entry.
                var navigationItem = new NavigationItem("Component", "/component");
                // The factory returns the same NavigationItem instance on every call.
                regionManager.RegisterViewWithRegion("Navigation", () => navigationItem);

                // Register "SearchCommandView".
                regionManager.RegisterViewWithRegion<Presentation.Views.ComponentSearchView>("componentSearchCommandDashboard",
                    new Dictionary<string, object>()
                    {
                        { "IsTileAction", true },
                    });
                // Same view as above; only the IsTileAction parameter differs.
                regionManager.RegisterViewWithRegion<Presentation.Views.ComponentSearchView>("componentSearchCommand",
                    new Dictionary<string, object>()
                    {
                        { "IsTileAction",  false },
                    });
            }
        }

        protected override void Load(ContainerBuilder builder)
        {
            // Register all view models.
            builder.RegisterAssemblyTypes(typeof(ComponentModule).Assembly)
                .Where(a => a.IsSubclassOf(typeof(ViewModel)))
                .WithAttributeFiltering();

            // Register services.
            builder.RegisterType<ComponentUpdater>()
                .Named<IUpdater>("component")
                .InstancePerDependency();
            // A single instance means every updater shares the same remote component service.
            builder.RegisterType<RemoteComponentService>().As<IRemoteComponentService>().SingleInstance();


            // Runs the base module's own load step after the registrations above.
            base.Load(builder);
        }
    }
}
