/*
 * Registers this assembly's view models with Autofac and, once a service provider exists, attaches
 * the logo, search and status views to the named regions "logoBar", "searchBar" and "statusBar".
 * Load runs while the container is built; OnInitialized runs later and skips the region setup when
 * no IRegionManager can be resolved.
 */
using Autofac;
using Microsoft.Extensions.DependencyInjection;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.StatusBar.Views;

namespace ObroRio.OssAccess.Presentation.StatusBar
{
    public class StatusBarModule : Autofac.Module, IModule
    {
        public void OnInitialized(IServiceProvider serviceProvider)
        {
            var regionManager = serviceProvider.GetService<IRegionManager>();
            if (regionManager != null)
            {
                regionManager.RegisterViewWithRegion<LogoBarView>("logoBar");
                regionManager.RegisterViewWithRegion<SearchBarView>("searchBar");
                regionManager.RegisterViewWithRegion<StatusBarView>("statusBar");
            }
        }

        protected override void Load(ContainerBuilder builder)
        {
            // Each type here that derives from ViewModel is registered, so the views' binding
            // contexts can be resolved from the container.
            builder.RegisterAssemblyTypes(typeof(StatusBarModule).Assembly)
                .Where(a => a.IsSubclassOf(typeof(ViewModel)));

            base.Load(builder);
        }
    }
}
