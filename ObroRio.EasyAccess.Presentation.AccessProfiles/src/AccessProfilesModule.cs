/*
 * Registers the access-profile screens with the Autofac container when the module is loaded: the
 * navigation items under the access-profile group, two entity view models keyed by service name,
 * and three components keyed by name.
 */
using Autofac;

using ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

using UserControls = ObroRio.EasyAccess.Presentation.AccessProfiles.Views;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles
{
	public class AccessProfilesModule : Module
	{
		protected override void Load(ContainerBuilder builder)
		{
			base.Load(builder);

			SeaAutofacHelper.RegisterSeaNavigation<AccessProfileNavigationItems>(builder, NavigationGroups.AccessProfileGroup);

			// The keys AccessProfileAssignMediaDetail and AccessProfileDetail are used both for
			// the view-model registrations here and for the component registrations below.
			SeaAutofacHelper.RegisterEntityViewModelForService<
				AccessProfileAssignMediaViewModel>(builder, "AccessProfileAssignMediaDetail");

			SeaAutofacHelper.RegisterEntityViewModelForService<
				AccessProfileViewModelForDetail>(builder, "AccessProfileDetail");

			SeaAutofacHelper.RegisterSeaComponent(builder, "AccessProfilesGrid", typeof(AccessProfilesModule), false);

			SeaAutofacHelper.RegisterSeaComponent(builder, "AccessProfileDetail", typeof(AccessProfilesModule), false);

			SeaAutofacHelper.RegisterSeaComponent(builder,
				"AccessProfileAssignMediaDetail", typeof(AccessProfilesModule), false);
		}
	}
}
