/*
 * Registers the media block wizard with Autofac: the selection view model, a wizard navigator and
 * component named "MediaBlockWizard", and a wizard component listing both view names with
 * MediaSelectionView also passed on its own.
 */
namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard
{
    using Autofac;
    using ObroRio.EasyAccess.Presentation.MediaBlockWizard.ViewModels;

    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    /// <summary>The module initialization class.</summary>
    public class MediaBlockWizardModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // InstancePerDependency creates a new view model on each resolve, so no two resolves
            // share selection state.
            builder.RegisterType<MediaSelectionViewModel>().AsSelf().InstancePerDependency();

            builder.RegisterWizardNavigator("MediaBlockWizard", typeof(MediaBlockWizardModule));

            builder.RegisterSeaComponent("MediaBlockWizard", typeof(MediaBlockWizardModule), false);

            builder.RegisterWizardComponent(
                new[] { MediaBlockWizardViewNames.MediaSelectionView, MediaBlockWizardViewNames.BlockedMediaSummaryView },
                MediaBlockWizardViewNames.MediaSelectionView,
                typeof(MediaBlockWizardModule),
                false);
        }
    }
}
