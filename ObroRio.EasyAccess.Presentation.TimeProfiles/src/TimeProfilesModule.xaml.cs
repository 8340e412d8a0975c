/*
 * Registers the time profile screens with an Autofac container when the module is loaded. Each
 * call pairs a string key with types. RegisterEntityViewModelForService binds one or two view
 * model types to a detail key, and RegisterSeaComponent binds each grid and detail key to this
 * module's type. Every detail key given a view model is also registered as a component, while the
 * two grid keys get only a component registration.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.FocusPro;
using ObroRio.EasyAccess.Presentation.TimeProfiles.Views;
using ObroRio.EasyAccess.Presentation.TimeProfiles.Views.FocusPro;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles
{
    public class TimeProfilesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // The FocusPro and StandardAndFocus MediumTimeProfileViewModel classes are registered
            // with the same second type argument and the same key. One key therefore maps to two
            // implementations, and both lines must change together if the key is renamed.
            SeaAutofacHelper.RegisterEntityViewModelForService<ViewModels.FocusPro.MediumTimeProfileViewModel, ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.MediumTimeProfileViewModel>(builder, "MediumTimeProfileDetail");
            SeaAutofacHelper.RegisterEntityViewModelForService<ViewModels.StandardAndFocus.MediumTimeProfileViewModel, ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.MediumTimeProfileViewModel>(builder, "MediumTimeProfileDetail");
            SeaAutofacHelper.RegisterEntityViewModelForService<ViewModels.ComponentTimeProfileViewModel>(builder, "ComponentTimeProfileDetail");
            SeaAutofacHelper.RegisterEntityViewModelForService<MediumTimeProfileAssignAccessProfilesViewModel>(builder, "MediumTimeProfileAssignAccessProfilesDetail");
            SeaAutofacHelper.RegisterEntityViewModelForService<ViewModels.StandardAndFocus.MediumTimeProfileAssignMediumViewModel>(builder, "MediumTimeProfileAssignMediumDetail");
            SeaAutofacHelper.RegisterEntityViewModelForService<ComponentTimeProfileAssignElectronicComponentsViewModel>(builder, "ComponentTimeProfileAssignElectronicComponentsDetail");

            // These strings must match the keys used above. For example, MediumTimeProfileDetail
            // appears in both a view model registration and a component registration.
            SeaAutofacHelper.RegisterSeaComponent(builder, "MediumTimeProfilesGrid", typeof(TimeProfilesModule));
            SeaAutofacHelper.RegisterSeaComponent(builder, "MediumTimeProfileDetail", typeof(TimeProfilesModule));
            SeaAutofacHelper.RegisterSeaComponent(builder, "MediumTimeProfileAssignAccessProfilesDetail", typeof(TimeProfilesModule));
            SeaAutofacHelper.RegisterSeaComponent(builder, "MediumTimeProfileAssignMediumDetail", typeof(TimeProfilesModule));
            SeaAutofacHelper.RegisterSeaComponent(builder, "ComponentTimeProfilesGrid", typeof(TimeProfilesModule));
            SeaAutofacHelper.RegisterSeaComponent(builder, "ComponentTimeProfileDetail", typeof (TimeProfilesModule));
            SeaAutofacHelper.RegisterSeaComponent(builder, "ComponentTimeProfileAssignElectronicComponentsDetail", typeof (TimeProfilesModule));

        }
    }
}
