/*
 * Registers LockingPlanViewModel with Autofac so that each resolve gets a new instance, then
 * registers the named components LockingplanDetail and LockingPlanSettings through
 * SeaAutofacHelper, passing this module's type and false.
 */
using Autofac;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Lockingplan
{
    public class LockingplanModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<LockingPlanViewModel>().InstancePerDependency().AsSelf();

            SeaAutofacHelper.RegisterSeaComponent(builder, "LockingplanDetail", typeof(LockingplanModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "LockingPlanSettings", typeof(LockingplanModule), false);
        }
    }
}
