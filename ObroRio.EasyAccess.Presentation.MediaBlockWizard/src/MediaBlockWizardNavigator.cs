/*
 * Builds a two-step wizard flow in its constructor, going from media selection to the
 * blocked-media summary. Both steps share one controller, resolved by the selection view name.
 * Named step commands point either to another step or to null. The step list is assigned before
 * the initial step is set.
 */
namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard
{
    using System.Collections.Generic;

    using Autofac;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Wizard;

    /// <summary>
    /// The media block wizard navigator.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediaBlockWizardNavigator : WizardNavigatorBase
    {
        public MediaBlockWizardNavigator(ILifetimeScope container)
            : base(container)
        {
            // Create the steps
            var mediaSelectionStep = new Step(MediaBlockWizardViewNames.MediaSelectionView, true);
            var blockedMediaSummaryStep = new Step(MediaBlockWizardViewNames.BlockedMediaSummaryView, false);

            // Add controllers
            var controller = container.ResolveNamed<ObroRio.EasyAccess.Presentation.Common.Wizard.IWizardController>(MediaBlockWizardViewNames.MediaSelectionView);

            // Both steps get the same controller instance, so whatever state it holds carries over
            // from selection to summary.
            mediaSelectionStep.Controller = controller;
            blockedMediaSummaryStep.Controller = controller;

            // Create relationship
            mediaSelectionStep.AddStepCommand("Previous", null);
            mediaSelectionStep.AddStepCommand("Next", blockedMediaSummaryStep);
            mediaSelectionStep.AddStepCommand("Close", null);
            // Error leads to the summary step, the same target as Next.
            mediaSelectionStep.AddStepCommand("Error", blockedMediaSummaryStep);

            blockedMediaSummaryStep.AddStepCommand("Previous", mediaSelectionStep);
            // Save has a null target, like Previous and Close on the first step.
            blockedMediaSummaryStep.AddStepCommand("Save", null);

            // Add steps
            this.Steps = new List<Step> { mediaSelectionStep, blockedMediaSummaryStep };

            // Set initial step
            this.SetInitialStep(mediaSelectionStep);
        }
    }
}
