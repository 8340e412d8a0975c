/*
 * Registers this library's view models and named screens with the Autofac container when the
 * module is loaded. The two transfer view models and the device detail view model are registered
 * first. Seven screen names then go to RegisterSeaComponent, each with this module's type and
 * false.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Devices.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Devices
{
    /// <summary>
    /// Module for initialize this library
    /// </summary>
    public class DevicesModule : Module
    {
        #region Methods
        /// <summary>
        /// Overrides the load.
        /// </summary>
        /// <param name="builder">The builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // InstancePerDependency makes Autofac build a new view model on every resolve, so two
            // transfer screens never share one instance or its state.
            builder.RegisterType<JobsSepTransferViewModel>().AsSelf().InstancePerDependency();
            builder.RegisterType<JobsMediumTransferViewModel>().AsSelf().InstancePerDependency();

            builder.RegisterEntityViewModelForService<ElmDeviceViewModel>("ElmDetail");

            // Each string is the key of one component, so renaming a string here changes the key
            // under which that screen is registered.
            builder.RegisterSeaComponent("DevicesGrid", typeof(DevicesModule), false);
            builder.RegisterSeaComponent("ElmGrid", typeof(DevicesModule), false);
            builder.RegisterSeaComponent("SearchNewElm", typeof(DevicesModule), false);
            builder.RegisterSeaComponent("ElmDetail", typeof(DevicesModule), false);
            builder.RegisterSeaComponent("KillMediaList", typeof(DevicesModule), false);
            builder.RegisterSeaComponent("JobsSepTransfer", typeof(DevicesModule), false);
            builder.RegisterSeaComponent("JobsMediumTransfer", typeof(DevicesModule), false);
        }
        #endregion
    }
}
