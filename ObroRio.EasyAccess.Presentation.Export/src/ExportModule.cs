/*
 * Registers the export feature's pieces with Autofac when the module loads. The detail component
 * goes through the shared helper, and the options and deletion dialog view models get names the
 * detail view model resolves them by.
 */
using Autofac;
using Autofac.Core.Registration;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Export.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Export
{
    public class ExportModule : Module
    {
        /// <summary>
        /// override the load implementation.
        /// </summary>
        /// <param name="builder">the container builder to use.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            SeaAutofacHelper.RegisterSeaComponent(builder, "ExportDetail", typeof(ExportModule), false);

            // SingleInstance means every resolve returns the same view model, so state from the
            // previous dialog opening carries over unless the caller refreshes it.
            builder.RegisterType<ExportOptionsViewModel>().Named<ExportOptionsViewModel>("ExportOptions")
                .AsImplementedInterfaces().SingleInstance();
            
            builder.RegisterType<LockingPlanDeletionViewModel>().Named<LockingPlanDeletionViewModel>("LockingPlanDeletion")
                .AsImplementedInterfaces().SingleInstance();
        }
    }
}
