/*
 * Registers the access profile wizard's types with an Autofac container builder. The five step
 * view models are registered as themselves, one new instance per resolution. The module then hands
 * the wizard names and its own type to SeaAutofacHelper for the navigator, two components and five
 * wizard components, each keyed by a step name. The CreateAccessProfile component carries four
 * step names, which matches the navigator's single shared controller for those steps.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard
{
    public class AccessProfileWizardModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<AccessProfileWizardModule>().AsSelf().InstancePerDependency();

            // InstancePerDependency makes Autofac build a fresh view model on every resolve, so
            // two resolutions never share one object.
            builder.RegisterType<ChooseAccessProfileViewModel>().AsSelf().InstancePerDependency();
            builder.RegisterType<AssignMediaViewModel>().AsSelf().InstancePerDependency();
            builder.RegisterType<CreateDoorGroupViewModel>().AsSelf().InstancePerDependency();
            builder.RegisterType<CreateMediaTimeProfileViewModel>().AsSelf().InstancePerDependency();
            builder.RegisterType<CreateAccessProfileViewModel>().AsSelf().InstancePerDependency();

            SeaAutofacHelper.RegisterWizardNavigator(builder, "AccessProfileWizard", typeof(AccessProfileWizardModule));
            SeaAutofacHelper.RegisterSeaComponent(builder, "AccessProfileWizard", typeof(AccessProfileWizardModule), false);
            SeaAutofacHelper.RegisterSeaComponent(builder, "InitialWizardScreen", typeof(AccessProfileWizardModule), false);
            
            // The first argument lists step names and the second is the key, which must equal the
            // string the navigator passes to ResolveNamed for that step's controller.
            SeaAutofacHelper.RegisterWizardComponent(builder, new[] { "ChooseAccessProfile" }, "ChooseAccessProfile", typeof(AccessProfileWizardModule), false);
            SeaAutofacHelper.RegisterWizardComponent(builder, new[] { "AssignMedia" }, "AssignMedia", typeof(AccessProfileWizardModule), false);
            // These four names are the steps the navigator drives through the one controller it
            // resolves under "CreateAccessProfile", so adding a step to that chain means adding
            // its name here too.
            SeaAutofacHelper.RegisterWizardComponent(builder, new[] { "CreateAccessProfile", "AssignDoorGroup", "EditSinglePermissions", "AssignMediaTimeProfile" }, "CreateAccessProfile", typeof(AccessProfileWizardModule), false);
            SeaAutofacHelper.RegisterWizardComponent(builder, new[] { "CreateDoorGroup" }, "CreateDoorGroup", typeof(AccessProfileWizardModule), false);
            SeaAutofacHelper.RegisterWizardComponent(builder, new[] { "CreateMediaTimeProfile" }, "CreateMediaTimeProfile", typeof(AccessProfileWizardModule), false);
        }
    }
}
