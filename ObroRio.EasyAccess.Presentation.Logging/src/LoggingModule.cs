/*
 * Autofac module that registers the logging screens: the error-log row view model gets a new
 * instance on each resolve, and the three log grids are registered by name through the shared
 * helper.
 */
using Autofac;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Logging.ViewModels;
using ObroRio.EasyAccess.Presentation.Logging.Views;

namespace ObroRio.EasyAccess.Presentation.Logging
{
    public class LoggingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<ErrorLogViewModel>().AsSelf().InstancePerDependency();
            // These names match the ones the grid view models pass to their retry prompts when a
            // load fails.
            SeaAutofacHelper.RegisterSeaComponent(builder, "ErrorLogGrid", typeof(LoggingModule), false);

            SeaAutofacHelper.RegisterSeaComponent(builder, "SystemLogGrid", typeof(LoggingModule), false);

            SeaAutofacHelper.RegisterSeaComponent(builder, "ManagementLogGrid", typeof(LoggingModule), false);
        }
    }
}
