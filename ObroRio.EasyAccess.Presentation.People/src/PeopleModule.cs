/*
 * Registers the People presentation pieces with an Autofac container: navigation items for the
 * people group, detail view models keyed by name, view models resolved by their own type, and
 * named components each tied to the PeopleModule type. The four detail keys given to the
 * view-model registrations reappear among the component names, so renaming one means changing both
 * places together.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.People.ViewModels;

namespace ObroRio.EasyAccess.Presentation.People
{
    public class PeopleModule : Module
    {
        #region Methods

        protected override void Load(ContainerBuilder builder)
        {
            // Keeps whatever the base Autofac Module registers before this module adds its own
            // entries.
            base.Load(builder);

            builder.RegisterSeaNavigation<PeopleNavigationItems>(NavigationGroups.PeopleGroup);
            builder.RegisterEntityViewModelForService<PersonAssignMediaViewModel>("PersonAssignMediaDetail");
            builder.RegisterEntityViewModelForService<PersonGroupAssignPeopleViewModel>("PersonGroupAssignPeopleDetail");
            builder.RegisterEntityViewModelForService<PersonViewModel>("PersonDetail");
            builder.RegisterEntityViewModelForService<PersonGroupViewModel>("PersonGroupDetail");

            // InstancePerDependency makes Autofac build a new view model on every resolve, so no
            // two consumers share one instance's state.
            builder.RegisterType<PersonViewModel>().AsSelf().InstancePerDependency();
            builder.RegisterType<PersonGroupViewModel>().AsSelf().InstancePerDependency();
            builder.RegisterType<PersonStatusViewModel>().AsSelf().InstancePerDependency();

            builder.RegisterSeaComponent("PeopleGrid", typeof(PeopleModule));
            builder.RegisterSeaComponent("PeopleGroupGrid", typeof(PeopleModule));
            builder.RegisterSeaComponent("PersonDetail", typeof(PeopleModule));
            builder.RegisterSeaComponent("PersonGroupAssignPeopleDetail", typeof(PeopleModule));
            builder.RegisterSeaComponent("PersonAssignMediaDetail", typeof(PeopleModule));
            builder.RegisterSeaComponent("PersonStatusList", typeof(PeopleModule));
            builder.RegisterSeaComponent("PersonGroupDetail", typeof(PeopleModule));
        }

        #endregion
    }
}
