namespace ObroRio.EasyAccess.Presentation.Main.Navigation
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Presentation.Common;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Navigation;
    using ObroRio.EasyAccess.Presentation.Common.Ribbon;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Feedback.Ribbon;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Feedback;

    /// <summary>
    /// Handles the view elements for feedback (ribbon tab)
    /// </summary>
    public class FeedbackNavigationItemsFactory : NavigationItemsFactoryBase
    {
        #region Fields (1)

        /// <summary>
        /// The UI Services facade
        /// </summary>
        private readonly IUiServicesFacade uiServices;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackNavigationItemsFactory" /> class.
        /// </summary>
        /// <param name="navigator">The navigator</param>
        /// <param name="shellCommands">The shell commands</param>
        /// <param name="uiServices">The UI Services Facade</param>
        public FeedbackNavigationItemsFactory(INavigator navigator, IShellCommands shellCommands, IUiServicesFacade uiServices)
            : base(navigator, shellCommands)
        {
            this.uiServices = uiServices;
        }

        #endregion Constructors

        #region Methods (4)

        /// <summary>
        /// Creates the navigation items
        /// </summary>
        /// <returns>No navigation group for feedback</returns>
        public override NavigationItemViewModel CreateNavigationGroup()
        {
            // Feedback contributes only a ribbon page, with no navigation group.
            return null;
        }

        /// <summary>
        /// Creates the ribbon pages
        /// </summary>
        /// <returns>The feedback ribbon pages</returns>
        public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
        {
            // This is an iterator, so nothing here runs until the result is enumerated. Each
            // enumeration builds a new page and registers the command handlers again.
            var feedbackPage = new RibbonPageViewModel(RibbonStrings.FeedbackGroup, RibbonPageKey.None);
            var feedbackGroup = new RibbonPageGroupViewModel(RibbonStrings.FeedbackGroup);

            feedbackGroup.Commands.Add(ShellCommands.FeedbackEmailCommand);
            feedbackGroup.Commands.Add(ShellCommands.FeedbackPhoneCommand);

            ShellCommands.FeedbackEmailCommand.RegisterCommand(new SimpleCommand(SendEmail));
            ShellCommands.FeedbackPhoneCommand.RegisterCommand(new SimpleCommand(ShowPhoneInfo));

            feedbackPage.Groups.Add(feedbackGroup);
            this.AddCommonGroups(feedbackPage.Groups, false, false, false);

            yield return feedbackPage;
        }

        /// <summary>
        /// Sends an E-Mail (MailTo)
        /// </summary>
        private void SendEmail()
        {
            // Process.Start hands the mailto URI to the system's default mail handler, because
            // .NET Framework uses shell execution by default.
            Process.Start("mailto:" + FeedbackStrings.FeedbackEmail);
        }

        /// <summary>
        /// Shows the phone information
        /// </summary>
        private void ShowPhoneInfo()
        {
            // The phone number is shown as plain message text.
            uiServices.MessageBoxService.ShowMessage(FeedbackStrings.FeedbackPhone);
        }

        #endregion Methods
    }
}
