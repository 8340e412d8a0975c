/*
 * Builds the logging section of the shell's navigation and its matching ribbon page.
 * CreateNavigationGroup returns a group whose three children each name a view key and tag the
 * logging ribbon page. CreateRibbonPages yields one page under that same tag, listing the same
 * three view keys, so the two methods must be changed together. The current user's rights are
 * checked only when the navigation group is built, and the ribbon page is produced either way.
 */
using ObroRio.EasyAccess.Common.Localization.Presentation.Logging.Navigation;
using ObroRio.EasyAccess.Common.Localization.Presentation.Logging.Ribbon;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;

namespace ObroRio.EasyAccess.Presentation.Main.Navigation
{
    /// <summary>
    /// Supplies logging navigation and ribbon items through the overrides of
    /// NavigationItemsFactoryBase, and passes the navigator and shell commands on to the base
    /// class.
    /// </summary>
    public class LoggingNavigationItemsFactory : NavigationItemsFactoryBase
    {
        /// <summary>
        /// Consulted for the user's rights each time the navigation group is created.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        public LoggingNavigationItemsFactory(
            ICurrentUserManager currentUserManager,
            INavigator navigator,
            IShellCommands shellCommands)
            : base(navigator, shellCommands)
        {
            this.currentUserManager = currentUserManager;
        }

        public override NavigationItemViewModel CreateNavigationGroup()
        {
            // When CanExecute(4001) is false the method returns null instead of a group, so
            // callers must handle a missing logging section.
            if (!this.currentUserManager.CanExecute(4001))
            {
                return null;
            }

            // Each command routes to the base NavigateToView, and its enabled state is the
            // CanNavigate result read at the moment the command is built.
            CommandViewModel errorLogCommand = new CommandViewModel(
                NavigationStrings.ApplicationErrorLogItem,
                this.NavigateToView,
                this.CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/generic-32.png")
            };

            CommandViewModel logsCommand = new CommandViewModel(
                NavigationStrings.SystemLogs,
                this.NavigateToView,
                this.CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/generic-32.png")
            };

            CommandViewModel managementLogCommand = new CommandViewModel(
                NavigationStrings.ManagementLogs,
                this.NavigateToView,
                this.CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/generic-32.png")
            };

            // The group reuses errorLogCommand, so activating the group header does the same as
            // the ErrorLogGrid child. All three children carry the LoggingRibbonPage tag, the key
            // of the page that CreateRibbonPages yields.
            NavigationItemViewModel loggingItem =
                new NavigationItemViewModel("SystemLogGrid")
                    {
                        Caption = NavigationStrings.LogsGroup,
                        Command = errorLogCommand,
                        BarGlyph = GlyphHelper.GetGlyph("/Images/generic-24.png"),
                        MenuGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                        Children =
                            {
                                new NavigationItemViewModel(
                                    "SystemLogGrid",
                                    logsCommand,
                                    RibbonPageKey.LoggingRibbonPage),
                                new NavigationItemViewModel(
                                    "ManagementLogGrid",
                                    managementLogCommand,
                                    RibbonPageKey.LoggingRibbonPage),
                                new NavigationItemViewModel(
                                    "ErrorLogGrid",
                                    errorLogCommand,
                                    RibbonPageKey.LoggingRibbonPage)
                            }
                    };

            return loggingItem;
        }

        public override System.Collections.Generic.IEnumerable<RibbonPageViewModel> CreateRibbonPages()
        {
            // These view keys must match the child keys in CreateNavigationGroup. Children tagged
            // with RibbonPageKey.LoggingRibbonPage rely on this page listing their views.
            RibbonPageViewModel logsPage = new RibbonPageViewModel(
                RibbonStrings.LogsTab,
                RibbonPageKey.LoggingRibbonPage,
                "SystemLogGrid",
                "ManagementLogGrid",
                "ErrorLogGrid");
            // Adds the base class's common groups to the page, with all three options passed as
            // false.
            this.AddCommonGroups(logsPage.Groups, false, false, false);
            // Because the method is an iterator, a new page is built on each enumeration of the
            // result, not when the method is called.
            yield return logsPage;
        }
    }
}
