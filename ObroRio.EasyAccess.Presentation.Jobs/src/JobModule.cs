using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Jobs.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Jobs
{
    /// <summary>
    /// Autofac module for Jobmanager UI components initialization.
    /// </summary>
    public class JobModule : Module
    {
        /// <summary>
        /// Initialization of Job Manager module.
        /// </summary>
        /// <param name="builder">Container builder</param>
        protected override void Load(ContainerBuilder builder)
        {
            // The entity view model is bound to the "JobsRevertDetail" key before that key is
            // registered as a component. The other two keys register the active and archived grid
            // screens.
            base.Load(builder);

            SeaAutofacHelper
                .RegisterEntityViewModelForService<JobTransferViewModel>(builder, "JobsRevertDetail");

            // These component keys must match the names other code uses to open the views, for
            // example "JobTransfersGrid" in the revert completion message.
            SeaAutofacHelper.RegisterSeaComponent(builder, "JobsRevertDetail", typeof(JobModule));
            SeaAutofacHelper.RegisterSeaComponent(builder, "JobTransfersGrid", typeof(JobModule));
            SeaAutofacHelper.RegisterSeaComponent(builder, "JobTransfersArchivedGrid", typeof(JobModule));
        }
    }
}
