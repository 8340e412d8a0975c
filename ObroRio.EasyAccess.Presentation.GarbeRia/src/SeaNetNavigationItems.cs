/*
 * Builds the SeaNet entry of the navigation tree and the ribbon page that goes with it. The string
 * keys "UiuGrid" and "VntGrid" tie the two methods together: each navigation child carries one key
 * along with the SeaNet ribbon page key, and the ribbon page and its two command groups name the
 * same keys. Renaming a key on one side alone breaks the link between a list and its ribbon
 * commands.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Localization.Presentation.SeaNet.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;

namespace ObroRio.EasyAccess.Presentation.GarbeRia
{
    /// <summary>
    /// Supplies the SeaNet navigation group (UIU and VNT lists), shown only for SeaNet locking plans,
    /// and the SeaNet ribbon page.
    /// </summary>
    public class SeaNetNavigationItems : NavigationItemsFactoryBase
    {
        /// <summary>
        /// Passes both services to the base class, which exposes ShellCommands for
        /// CreateRibbonPages.
        /// </summary>
        public SeaNetNavigationItems(INavigator navigator, IShellCommands shellCommands)
            : base(navigator, shellCommands)
        {
        }

        public override NavigationItemViewModel CreateNavigationGroup()
        {
            var uiuCommand = new CommandViewModel(NavigationStrings.UiuListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/uiu-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/uiu-edit-32.png"),
            };

            var vntCommand = new CommandViewModel(NavigationStrings.VntListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/vnt-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/vnt-edit-32.png"),
            };

            // The group takes the UIU command, so choosing the group itself opens the same list as
            // its first child.
            var seaNetGroup = new NavigationItemViewModel("UiuGrid", new SeaNetNavigationFilter())
            {
                Caption = NavigationStrings.SeaNetGroup,
                Command = uiuCommand,
                BarGlyph = GlyphHelper.GetGlyph("/Images/device-sync-32.png"),
                MenuGlyph = GlyphHelper.GetGlyph("/Images/device-sync-16.png"),
            };

            seaNetGroup.Children.Add(new NavigationItemViewModel("UiuGrid", uiuCommand, RibbonPageKey.SeaNetRibbonPage));
            seaNetGroup.Children.Add(new NavigationItemViewModel("VntGrid", vntCommand, RibbonPageKey.SeaNetRibbonPage));
            return seaNetGroup;
        }

        public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
        {
            var page = new RibbonPageViewModel(NavigationStrings.SeaNetGroup, RibbonPageKey.SeaNetRibbonPage, "UiuGrid", "VntGrid");

            var uiuGroup = new RibbonPageGroupViewModel(NavigationStrings.UiuListItem, "UiuGrid");
            uiuGroup.Commands.Add(ShellCommands.EditUiuCommand);
            uiuGroup.Commands.Add(ShellCommands.MutateUiuCommand);

            var vntGroup = new RibbonPageGroupViewModel(NavigationStrings.VntListItem, "VntGrid");
            vntGroup.Commands.Add(ShellCommands.EditVntCommand);
            vntGroup.Commands.Add(ShellCommands.SynchronizeVntsCommand);

            page.Groups.Add(uiuGroup);
            page.Groups.Add(vntGroup);
            // All three flags are false here, while the people page passes its second flag as
            // true.
            AddCommonGroups(page.Groups, false, false, false);

            // This is an iterator, so the page and its groups are built anew each time the result
            // is enumerated, not when the method is called.
            yield return page;
        }
    }
}
