/*
 * Registers with Autofac every type in this assembly that derives from ViewModel, so the container
 * can resolve view models.
 */
using Autofac;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using System.Reflection;

namespace ObroRio.OssAccess.Presentation.GlobalSearch;

public class GlobalSearchModule : Autofac.Module, IModule
{
    public void OnInitialized(IServiceProvider serviceProvider)
    {
    }

    protected override void Load(ContainerBuilder builder)
    {        
        // IsSubclassOf leaves out ViewModel itself, and with no As call each type is registered
        // only as itself.
        builder.RegisterAssemblyTypes(typeof(GlobalSearchModule).Assembly)
            .Where(a => a.IsSubclassOf(typeof(ViewModel)));
        base.Load(builder);
    }
}
