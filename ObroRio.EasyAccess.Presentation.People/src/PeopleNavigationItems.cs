/*
 * Builds the people entry of the navigation tree and its ribbon page. The keys "PeopleGrid" and
 * "PeopleGroupGrid" link the two methods: each navigation child carries one key along with the
 * people ribbon page key, and the page and its command groups name the same keys. Both sides must
 * be renamed together.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Localization.Presentation.People.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;

namespace ObroRio.EasyAccess.Presentation.People
{
    /// <summary>
    /// Supplies the people navigation group (people and person groups) and the people ribbon tab.
    /// </summary>
    public class PeopleNavigationItems : NavigationItemsFactoryBase
    {
        public PeopleNavigationItems(INavigator navigator, IShellCommands shellCommands)
            : base(navigator, shellCommands)
        {
        }

        public override NavigationItemViewModel CreateNavigationGroup()
        {
            // NavigateToView and CanNavigate come from the base class; CanNavigate() is called
            // once for each command, and its result is passed to that command.
            var peopleCommand = new CommandViewModel(NavigationStrings.PeopleListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/people-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/people-list-32.png"),
            };

            var peopleGroupsCommand = new CommandViewModel(NavigationStrings.PeopleGroupsListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/peoplegroups-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/peoplegroups-list-32.png"),
            };

            // Built with the key alone, unlike the SeaNet group, which also gets a navigation
            // filter. Its command is the people command, so choosing the group opens the people
            // list.
            var peopleGroup = new NavigationItemViewModel("PeopleGrid")
            {
                Caption = NavigationStrings.PeopleGroup,
                Command = peopleCommand,
                BarGlyph = GlyphHelper.GetGlyph("/Images/people-24.png"),
                MenuGlyph = GlyphHelper.GetGlyph("/Images/people-16.png"),
            };

            // Both children name the people ribbon page, so switching between the two lists keeps
            // the same tab.
            peopleGroup.Children.Add(new NavigationItemViewModel("PeopleGrid", peopleCommand, RibbonPageKey.PeopleRibbonPage));
            peopleGroup.Children.Add(new NavigationItemViewModel("PeopleGroupGrid", peopleGroupsCommand, RibbonPageKey.PeopleRibbonPage));
            return peopleGroup;
        }

        public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
        {
            // Lists both list keys, so the page belongs to either list.
            var page = new RibbonPageViewModel(NavigationStrings.PeopleGroup, RibbonPageKey.PeopleRibbonPage, "PeopleGrid", "PeopleGroupGrid");

            // Each command group shows only with its own list.
            var personGroup = new RibbonPageGroupViewModel(NavigationStrings.PeopleListItem, "PeopleGrid");
            // The person commands come from ShellCommands, which the base class holds from the
            // constructor argument.
            personGroup.Commands.Add(ShellCommands.NewPersonCommand);
            personGroup.Commands.Add(ShellCommands.ModifyPersonCommand);
            personGroup.Commands.Add(ShellCommands.DeletePersonCommand);
            personGroup.Commands.Add(ShellCommands.AssignMediumToPersonCommand);
            personGroup.Commands.Add(ShellCommands.PersonStatusListCommand);

            var personGroupGroup = new RibbonPageGroupViewModel(NavigationStrings.PeopleGroupsListItem, "PeopleGroupGrid");
            personGroupGroup.Commands.Add(ShellCommands.NewPersonGroupCommand);
            personGroupGroup.Commands.Add(ShellCommands.ModifyPersonGroupCommand);
            personGroupGroup.Commands.Add(ShellCommands.DeletePersonGroupCommand);
            personGroupGroup.Commands.Add(ShellCommands.AssignPersonToPersonGroupCommand);

            page.Groups.Add(personGroup);
            page.Groups.Add(personGroupGroup);
            // The second flag is true here, while the SeaNet page passes all three flags as false.
            AddCommonGroups(page.Groups, false, true, false);

            // This is an iterator, so the page and its groups are built on each enumeration, not
            // when the method is called.
            yield return page;
        }
    }
}
