/*
 * Builds the media section of the shell: one navigation group with two entries, for the media list
 * and the initialization media list, and one ribbon tab that serves both views. The two parts
 * share only string keys. The child items name "MediaGrid" and "InitializationMediaGrid" with
 * RibbonPageKey.MediaRibbonPage, and the ribbon page is built with that same page key and both
 * view keys.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media.Navigation;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media.Ribbon;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;

namespace ObroRio.EasyAccess.Presentation.Media
{
    public class MediaNavigationItems : NavigationItemsFactoryBase
    {
        public MediaNavigationItems(INavigator navigator, IShellCommands shellCommands)
            : base(navigator, shellCommands)
        {
        }

        public override NavigationItemViewModel CreateNavigationGroup()
        {
            // Both commands run NavigateToView. CanNavigate() is called once for each command at
            // this point, and its result is handed to that command.
            var mediaCommand = new CommandViewModel(NavigationStrings.MediaListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/media-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/media-list-32.png"),
            };

            var initMediumCommand = new CommandViewModel(NavigationStrings.InitMediaListItem, NavigateToView , CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/initmedia-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/initmedia-list-32.png"),
            };

            // The group key "MediaGrid" has to stay equal to the first child's key and to the view
            // key the ribbon page lists, or the group, that entry and the tab stop lining up.
            var managementGroup = new NavigationItemViewModel("MediaGrid")
            {
                Caption = NavigationStrings.MediaGroup,
                Command = mediaCommand,
                BarGlyph = GlyphHelper.GetGlyph("/Images/media-24.png"),
                MenuGlyph = GlyphHelper.GetGlyph("/Images/media-16.png"),
            };

            // The first child reuses the group's key and command, so choosing the group or this
            // entry leads to the same view. Both children name RibbonPageKey.MediaRibbonPage, so switching
            // between the two lists keeps the same tab.
            managementGroup.Children.Add(new NavigationItemViewModel("MediaGrid", mediaCommand, RibbonPageKey.MediaRibbonPage ));
            managementGroup.Children.Add(new NavigationItemViewModel("InitializationMediaGrid", initMediumCommand, RibbonPageKey.MediaRibbonPage));
            return managementGroup;
        }

        public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
        {
            // Listing both view keys ties this single tab to either list, matching the page key
            // that both navigation children name.
            var page = new RibbonPageViewModel(RibbonStrings.MediaTab, RibbonPageKey.MediaRibbonPage, "MediaGrid", "InitializationMediaGrid");
            // Unlike the page, this group is built with only the "MediaGrid" key.
            var mediumGroup = new RibbonPageGroupViewModel(RibbonStrings.MediaGroup, "MediaGrid");
            page.Groups.Add(mediumGroup);
            // mediumGroup was added before the common groups, so it stays first in page.Groups
            // even though its commands are filled in afterwards.
            AddCommonGroups(page.Groups, true, false, true);


            // The thirteen commands below appear in the group in the order they are added.
            mediumGroup.Commands.Add(ShellCommands.AddMediaCommand);
            mediumGroup.Commands.Add(ShellCommands.ModifyMediaCommand);
            mediumGroup.Commands.Add(ShellCommands.DeleteMediaCommand);
            mediumGroup.Commands.Add(ShellCommands.MassModifyMediaCommand);
            mediumGroup.Commands.Add(ShellCommands.DuplicateMediaCommand);
            mediumGroup.Commands.Add(ShellCommands.MediaDepotListCommand);
            mediumGroup.Commands.Add(ShellCommands.DesignationReorderCommand);
            mediumGroup.Commands.Add(ShellCommands.AssignMediumToManagementStatusCommand);
            mediumGroup.Commands.Add(ShellCommands.GiveOutMediumCommand);
            mediumGroup.Commands.Add(ShellCommands.LostMediumWizardCommand);
            mediumGroup.Commands.Add(ShellCommands.AssignAccessProfileToMediumCommand);
            mediumGroup.Commands.Add(ShellCommands.SelectMediumLiveJobsCommand);
            mediumGroup.Commands.Add(ShellCommands.SelectMediumFullJobsCommand);

            // As an iterator, this body runs only when the result is enumerated, and each
            // enumeration builds a new page with new groups.
            yield return page;
        }
    }
}
