using ObroRio.EasyAccess.Presentation.Common.Wizard;
using Xunit;

namespace EasyAccess.Tests.Presentation
{
    /// <summary>
    /// The wizard moves along the commands each step names; a command a step does not know ends the
    /// step group it is in.
    /// </summary>
    public class WizardStepTests
    {
        [Fact]
        public void Steps_FollowTheirCommands_AndAnUnknownCommandEndsTheGroup()
        {
            // Built as the media block wizard builds its two steps.
            var selection = new Step("MediaSelectionView", true);
            var summary = new Step("BlockedMediaSummaryView");
            selection.AddStepCommand(WizardNavigationNames.Next, summary);
            summary.AddStepCommand(WizardNavigationNames.Previous, selection);

            Assert.Same(summary, selection.GetNextStep(WizardNavigationNames.Next));
            Assert.Same(selection, summary.GetNextStep(WizardNavigationNames.Previous));
            Assert.Null(summary.GetNextStep(WizardNavigationNames.Save));
            Assert.True(selection.RequiresNewScope);
            Assert.False(summary.RequiresNewScope);
            Assert.Throws<System.ArgumentException>(() => selection.AddStepCommand(WizardNavigationNames.Next, selection));
        }
    }
}
