/*
 * Builds the access profile part of the shell: a navigation group with one child item and an
 * iterator that yields one ribbon tab. The child item and the tab are linked by the shared
 * RibbonPageKey.AccessRibbonPage and ViewNames.AccessProfilesGrid. The tab's commands come from
 * the ShellCommands that the base class receives.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Localization.Presentation.Access.Navigation;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Common.Localization.Presentation.Access.Ribbon;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common.Navigation;
using NavigationStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Time.Navigation.NavigationStrings;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles
{
    /// <summary>
    /// Builds the access profile entries for the shell: one navigation group and one ribbon tab.
    /// The navigation child and the tab both use RibbonPageKey.AccessRibbonPage and
    /// ViewNames.AccessProfilesGrid.
    /// </summary>
    public class AccessProfileNavigationItems : NavigationItemsFactoryBase
    {
        /// <summary>
        /// Both dependencies go straight to the base class; this class keeps no state of its own.
        /// </summary>
        public AccessProfileNavigationItems(INavigator navigator, IShellCommands shellCommands)
            : base(navigator, shellCommands)
        {
        }

        /// <summary>
        /// Each call creates new command and item view models, so callers get a separate tree every
        /// time.
        /// </summary>
        public override NavigationItemViewModel CreateNavigationGroup()
        {
            var mediumTimeProfileListCommandViewModel = new CommandViewModel(NavigationStrings.MediumTimeProfilesListItem, NavigateToView, CanNavigate())
                {
                    SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-media-16.png"),
                    LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-media-32.png")
                };

            // The NavigationStrings alias above points to the Time localization class, and an
            // alias takes precedence over types imported by namespace, so the Access class has to
            // be named in full here.
            var accessProfileListCommandViewModel = new CommandViewModel(ObroRio.EasyAccess.Common.Localization.Presentation.Access.Navigation.NavigationStrings.AccessProfilesListItem, NavigateToView, CanNavigate())
                                                {
                                                    SmallGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-list-16.png"),
                                                    LargeGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-list-32.png")
                                                };

            // The group and its child share this one accessProfileListCommandViewModel instance,
            // so any change to the command shows in both places.
            var accessProfileNavigationItemViewModel = new NavigationItemViewModel(ViewNames.AccessProfilesGrid, Philosophy.FocusPro)
                                                {
                                                    Caption = ObroRio.EasyAccess.Common.Localization.Presentation.Access.Navigation.NavigationStrings.AccessProfilesGroup,
                                                    Command = accessProfileListCommandViewModel,
                                                    BarGlyph = GlyphHelper.GetGlyph("/Images/accessprofiles-24.png"),
                                                    MenuGlyph = GlyphHelper.GetGlyph("/Images/accessprofiles-16.png")
                                                };

            // The child's RibbonPageKey.AccessRibbonPage and view name must stay equal to the keys passed to
            // the RibbonPageViewModel in CreateRibbonPages.
            accessProfileNavigationItemViewModel.Children.Add(new NavigationItemViewModel(ViewNames.AccessProfilesGrid, accessProfileListCommandViewModel, RibbonPageKey.AccessRibbonPage, Philosophy.FocusPro));

            return accessProfileNavigationItemViewModel;
        }

        /// <summary>
        /// This is an iterator, so nothing here runs until the result is enumerated, and each
        /// enumeration builds a new page with new groups.
        /// </summary>
        public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
        {
            // RibbonStrings resolves to the Access ribbon strings because only that namespace is
            // imported. The key and view name must match the child item made in
            // CreateNavigationGroup.
            var accessProfileListRibbonPageViewModel = new RibbonPageViewModel(RibbonStrings.AccessTab, RibbonPageKey.AccessRibbonPage, ViewNames.AccessProfilesGrid);
            var accessProfileGroupViewModel = new RibbonPageGroupViewModel(RibbonStrings.AccessProfileGroup);

            // The order of these Add calls sets the order of the four commands within the group's
            // collection.
            accessProfileGroupViewModel.Commands.Add(ShellCommands.NewAccessProfileCommand);
            accessProfileGroupViewModel.Commands.Add(ShellCommands.ModifyAccessProfileCommand);
            accessProfileGroupViewModel.Commands.Add(ShellCommands.DeleteAccessProfileCommand);
            accessProfileGroupViewModel.Commands.Add(ShellCommands.AssignMediumToAccessProfileCommand);

            accessProfileListRibbonPageViewModel.Groups.Add(accessProfileGroupViewModel);

            // The group caption comes from the common ribbon strings, which are not imported, so
            // the name is written in full.
            var printPreviewRibbonPageGroupViewModel = new RibbonPageGroupViewModel(ObroRio.EasyAccess.Common.Localization.Presentation.Common.Ribbon.RibbonStrings.GridPrintPreviewGroup);
            printPreviewRibbonPageGroupViewModel.Commands.Add(ShellCommands.GridPrintPreviewCommand);
            printPreviewRibbonPageGroupViewModel.Commands.Add(ShellCommands.ShowReportCommand);

            accessProfileListRibbonPageViewModel.Groups.Add(printPreviewRibbonPageGroupViewModel);
            // AddCommonGroups is called only after the profile and print preview groups have been
            // added to the same Groups collection.
            AddCommonGroups(accessProfileListRibbonPageViewModel.Groups);

            // This page is the only item the sequence yields.
            yield return accessProfileListRibbonPageViewModel;
        }
    }
}
