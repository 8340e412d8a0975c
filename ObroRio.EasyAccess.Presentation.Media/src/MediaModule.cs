/*
 * Registers the media screens of the presentation layer with an Autofac container when the module
 * is loaded. Load adds a navigation group, three validators, the shared view models, a set of
 * key-mapped view models, and then a list of named components under this module's type. Every key
 * string passed to RegisterEntityViewModelForService also appears in the RegisterSeaComponent
 * calls at the end. A key renamed in one place must therefore be renamed in the other.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media
{
    /// <summary>
    /// Autofac module; Autofac calls Load when the module is registered with a container builder.
    /// </summary>
    public class MediaModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterSeaNavigation<MediaNavigationItems>(NavigationGroups.MediaGroup);

            // Each validator is registered against its interface with InstancePerDependency, so
            // every resolve of an interface creates a new validator and no two consumers share
            // one.
            builder.RegisterType<FocusProMediumValidator>().As<IFocusProMediumValidator>().InstancePerDependency();
            builder.RegisterType<FocusMediumValidator>().As<IFocusMediumValidator>().InstancePerDependency();
            builder.RegisterType<StandardMediumValidator>().As<IStandardMediumValidator>().InstancePerDependency();

            // The common MediumViewModel and MediumManagementStatusAssignmentViewModel are
            // registered as themselves with a new instance per resolve. The key-mapped
            // registrations below name them as second type arguments.
            builder.RegisterType<MediumViewModel>().AsSelf().InstancePerDependency();
            builder.RegisterType<MediumManagementStatusAssignmentViewModel>().AsSelf().InstancePerDependency();

            // This FocusPro block, like the StandardAndFocus, Standard, Focus and Foreign blocks
            // after it, reuses keys such as MediumDetail and MediaGrid with types from its own
            // namespace. Wherever a second type argument is given, it is a view model from
            // ViewModels.Common.
            builder.RegisterEntityViewModelForService<ViewModels.FocusPro.MediumViewModel, MediumViewModel>("MediumDetail");
            builder.RegisterEntityViewModelForService<ViewModels.FocusPro.MediaGridViewModel>("MediaGrid");
            builder.RegisterEntityViewModelForService<ViewModels.FocusPro.MediumManagementStatusAssignmentViewModel, MediumManagementStatusAssignmentViewModel>("MediumManagementStatusAssignmentDetail");
            builder.RegisterEntityViewModelForService<ViewModels.FocusPro.MediaFullJobsPrepareViewModel, ViewModels.Common.MediaFullJobsPrepareViewModel>("MediaFullJobsPrepare");
            // MediumAssignAccessProfilesDetail is registered only here, with the common view model
            // and no second type argument.
            builder.RegisterEntityViewModelForService<ViewModels.Common.MediumAssignAccessProfilesViewModel>("MediumAssignAccessProfilesDetail");

            builder.RegisterEntityViewModelForService<ViewModels.StandardAndFocus.MediumManagementStatusAssignmentViewModel, MediumManagementStatusAssignmentViewModel>("MediumManagementStatusAssignmentDetail");
            builder.RegisterEntityViewModelForService<ViewModels.StandardAndFocus.MediaFullJobsPrepareViewModel, ViewModels.Common.MediaFullJobsPrepareViewModel>("MediaFullJobsPrepare");

            builder.RegisterEntityViewModelForService<ViewModels.Standard.MediumViewModel, MediumViewModel>("MediumDetail");
            builder.RegisterEntityViewModelForService<ViewModels.Standard.MediaGridViewModel>("MediaGrid");
            builder.RegisterEntityViewModelForService<ViewModels.Standard.MediumManagementStatusAssignmentViewModel, MediumManagementStatusAssignmentViewModel>("MediumManagementStatusAssignmentDetail");

            builder.RegisterEntityViewModelForService<ViewModels.Focus.MediumViewModel, MediumViewModel>("MediumDetail");
            builder.RegisterEntityViewModelForService<ViewModels.Focus.MediaGridViewModel>("MediaGrid");
            builder.RegisterEntityViewModelForService<ViewModels.Focus.MediumManagementStatusAssignmentViewModel, MediumManagementStatusAssignmentViewModel>("MediumManagementStatusAssignmentDetail");

            builder.RegisterEntityViewModelForService<ViewModels.Foreign.MediumViewModel, MediumViewModel>("MediumDetail");
            builder.RegisterEntityViewModelForService<ViewModels.Foreign.MediaGridViewModel>("MediaGrid");
            builder.RegisterEntityViewModelForService<ViewModels.Foreign.MediumManagementStatusAssignmentViewModel, MediumManagementStatusAssignmentViewModel>("MediumManagementStatusAssignmentDetail");
            // DesignationReorder gets a key-mapped view model only in the Foreign block.
            builder.RegisterEntityViewModelForService<ViewModels.Foreign.DesignationReorderViewModel>("DesignationReorder");

            builder.RegisterType<MediaDepotViewModel>().AsSelf().InstancePerDependency();
            // Repeats the AsSelf registration of MediumManagementStatusAssignmentViewModel made
            // above with the same lifetime; Autofac takes the last registration as the default for
            // a service.
            builder.RegisterType<MediumManagementStatusAssignmentViewModel>().AsSelf().InstancePerDependency();
            builder.RegisterType<MediaLiveJobsTransferViewModel>().AsSelf().InstancePerDependency();

            // Each component name is registered under typeof(MediaModule), and MediaGrid is the
            // only one passed true. InitializationMediaGrid, MediaDepotList, MediaMassEdit,
            // DuplicateMediaDetail, LostMediumWizardDetail, MediaLiveJobsTransfer and
            // PrintKeyReport have no key-mapped view model above.
            builder.RegisterSeaComponent("DesignationReorder", typeof(MediaModule), false);
            builder.RegisterSeaComponent("MediaGrid", typeof(MediaModule), true);
            builder.RegisterSeaComponent("InitializationMediaGrid", typeof(MediaModule), false);
            builder.RegisterSeaComponent("MediaDepotList", typeof(MediaModule), false);
            builder.RegisterSeaComponent("MediumDetail", typeof(MediaModule), false);
            builder.RegisterSeaComponent("MediaMassEdit", typeof(MediaModule), false);
            builder.RegisterSeaComponent("DuplicateMediaDetail", typeof(MediaModule), false);
            builder.RegisterSeaComponent("MediumManagementStatusAssignmentDetail", typeof(MediaModule), false);
            builder.RegisterSeaComponent("LostMediumWizardDetail", typeof(MediaModule), false);
            builder.RegisterSeaComponent("MediumAssignAccessProfilesDetail", typeof(MediaModule), false);
            builder.RegisterSeaComponent("MediaLiveJobsTransfer", typeof(MediaModule), false);
            builder.RegisterSeaComponent("MediaFullJobsPrepare", typeof(MediaModule), false);
            builder.RegisterSeaComponent("PrintKeyReport", typeof(MediaModule), false);
        }
    }
}
