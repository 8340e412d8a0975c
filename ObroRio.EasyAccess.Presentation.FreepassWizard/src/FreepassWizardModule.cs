/*
 * Registers the Freepass wizard's parts with an Autofac container builder: six step view models, a
 * wizard navigator and a component under the name "FreepassWizard", and one wizard component per
 * view name. The view models are registered as InstancePerDependency, so the container shares no
 * step state between resolves. The view names come from FreepassWizardViewNames, the same
 * constants the navigator uses to resolve each step's controller, so a step added there needs a
 * matching registration here.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard
{
	/// <summary>
	/// Autofac module for the Freepass wizard.
	/// </summary>
	public class FreepassWizardModule : Module
	{
		protected override void Load(ContainerBuilder builder)
		{
			base.Load(builder);
			builder.RegisterType<FreepassWizardModule>().AsSelf().InstancePerDependency();
			// InstancePerDependency means each resolve of a step view model yields a new instance,
			// not state left over from an earlier run of the wizard.
			builder.RegisterType<SelectComponentTimeProfileViewModel>().AsSelf().InstancePerDependency();
			builder.RegisterType<SelectFreepassModeViewModel>().AsSelf().InstancePerDependency();
			builder.RegisterType<CreateComponentTimeProfileViewModel>().AsSelf().InstancePerDependency();
			builder.RegisterType<CreateCalendarViewModel>().AsSelf().InstancePerDependency();
			builder.RegisterType<AssignCalendarViewModel>().AsSelf().InstancePerDependency();
			builder.RegisterType<AssignComponentViewModel>().AsSelf().InstancePerDependency();
			builder.RegisterWizardNavigator("FreepassWizard", typeof(FreepassWizardModule));
			builder.RegisterSeaComponent("FreepassWizard", typeof(FreepassWizardModule), false);
			// Each view name is passed both as the single-item array and as the separate name
			// argument; the six calls cover every step the navigator builds.
			builder.RegisterWizardComponent(new[] { FreepassWizardViewNames.SelectComponentTimeProfileView }, FreepassWizardViewNames.SelectComponentTimeProfileView, typeof(FreepassWizardModule), false);
			builder.RegisterWizardComponent(new[] { FreepassWizardViewNames.CreateComponentTimeProfileView }, FreepassWizardViewNames.CreateComponentTimeProfileView, typeof(FreepassWizardModule), false);
			builder.RegisterWizardComponent(new[] { FreepassWizardViewNames.CreateCalendarView }, FreepassWizardViewNames.CreateCalendarView, typeof(FreepassWizardModule), false);
			builder.RegisterWizardComponent(new[] { FreepassWizardViewNames.AssignCalendarView }, FreepassWizardViewNames.AssignCalendarView, typeof(FreepassWizardModule), false);
			builder.RegisterWizardComponent(new[] { FreepassWizardViewNames.SelectFreepassModeView }, FreepassWizardViewNames.SelectFreepassModeView, typeof(FreepassWizardModule), false);
			builder.RegisterWizardComponent(new[] { FreepassWizardViewNames.AssignComponentView }, FreepassWizardViewNames.AssignComponentView, typeof(FreepassWizardModule), false);
		}
	}
}
