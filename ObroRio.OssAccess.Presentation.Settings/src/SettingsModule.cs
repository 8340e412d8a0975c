using Autofac;
using Autofac.Features.AttributeFilters;
using Microsoft.Extensions.DependencyInjection;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Settings.Views;
using System;

namespace ObroRio.OssAccess.Presentation.Settings;

/// <summary>
/// Represents the module for the settings presentation layer.
/// </summary>
public class SettingsModule : Autofac.Module, IModule
{
    /// <summary>
    /// Register the settings view with region manager
    /// </summary>
    /// <param name="serviceProvider"></param>
    public void OnInitialized(IServiceProvider serviceProvider)
    {
        // GetService returns null when no region manager is registered, and the null-conditional
        // call then skips registration without throwing.
        var manager = serviceProvider.GetService<IRegionManager>();
        manager?.RegisterViewWithRegion<SettingsNavigationView>("settingsView", null);
    }

    /// <summary>
    /// Called when [load].
    /// </summary>
    /// <param name="builder">The builder.</param>
    protected override void Load(ContainerBuilder builder)
    {
        // Only subclasses of ViewModel in this assembly are registered, so other types here stay
        // out of the container. Attribute filtering lets their constructors pick keyed
        // dependencies by attribute.
        builder.RegisterAssemblyTypes(typeof(SettingsModule).Assembly).Where(a => a.IsSubclassOf(typeof(ViewModel))).WithAttributeFiltering();
        base.Load(builder);
    }
}
