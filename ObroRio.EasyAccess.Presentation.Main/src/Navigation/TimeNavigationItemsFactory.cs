/*
 * Builds the navigation tree and ribbon tab for the time area: medium time profiles, component
 * time profiles and calendars. CreateNavigationGroup creates one command per list view, bound to
 * the inherited NavigateToView and CanNavigate. It places each command as a child of one group
 * node under RibbonPageKey.TimeRibbonPage, and the group reuses the medium time profile command.
 * CreateRibbonPages then builds one ribbon page for the same three view keys and gives each its
 * own command group. It also adds a print preview group and the base's common groups.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;
using System.Collections.Generic;
using TimeNavigationStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Time.Navigation.NavigationStrings;
using TimeRibbonStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Time.Ribbon.RibbonStrings;
using CommonRibbonStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Common.Ribbon.RibbonStrings;

namespace ObroRio.EasyAccess.Presentation.Main.Navigation
{
    public class TimeNavigationItemsFactory : NavigationItemsFactoryBase
    {
        /// <summary>
        /// Both dependencies go to the base constructor unchanged, and this class adds no state of
        /// its own.
        /// </summary>
        public TimeNavigationItemsFactory(INavigator navigator, IShellCommands shellCommands) : base(navigator, shellCommands)
        {
        }

        /// <summary>
        /// All three children are listed for Standard, Focus and FocusPro, and none is given
        /// navigation filters.
        /// </summary>
        public override NavigationItemViewModel CreateNavigationGroup()
        {
            
            // The commands are built before the group because the group and its first child share
            // mediumTimeProfileListCommand. CanNavigate() is invoked once per command, here at
            // construction.
            var calendarListCommand = new CommandViewModel(TimeNavigationStrings.CalendarListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/calendar-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/calendar-list-32.png")
            };

            var componentTimeProfileListCommand = new CommandViewModel(TimeNavigationStrings.ComponentTimeProfilesListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-comp-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-comp-32.png")
            };

            var mediumTimeProfileListCommand = new CommandViewModel(TimeNavigationStrings.MediumTimeProfilesListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-media-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-media-32.png")
            };

            //NavigationGroup
            var navigationItemViewModel = new NavigationItemViewModel("MediumTimeProfilesGrid", new Philosophy[]
            {
                Philosophy.Standard, 
                Philosophy.Focus,
                Philosophy.FocusPro
            })
            {
                // The group's key and Command both match the MediumTimeProfilesGrid child, which
                // is added first. Its bar and menu glyphs load the time -24 and -16 images.
                Caption = TimeNavigationStrings.TimeGroup,
                Command = mediumTimeProfileListCommand,
                BarGlyph = GlyphHelper.GetGlyph("/Images/time-24.png"),
                MenuGlyph = GlyphHelper.GetGlyph("/Images/time-16.png")
            };

            //----> NavigationItem for MediumTimeProfilesGrid
            navigationItemViewModel.Children.Add(new NavigationItemViewModel("MediumTimeProfilesGrid", mediumTimeProfileListCommand, RibbonPageKey.TimeRibbonPage, new Philosophy[]
            {
                Philosophy.Standard,
                Philosophy.Focus,
                Philosophy.FocusPro
            }));
            //<---- Commands for MediumTimeProfilesGrid NavigationItem

            //----> NavigationItem for ComponentTimeProfilesGrid
            navigationItemViewModel.Children.Add(new NavigationItemViewModel("ComponentTimeProfilesGrid", componentTimeProfileListCommand, RibbonPageKey.TimeRibbonPage, new Philosophy[]
            {
                Philosophy.Standard,
                Philosophy.Focus,
                Philosophy.FocusPro
            }));
            //<---- Commands for ComponentTimeProfilesGrid NavigationItem

            //----> NavigationItem for CalendarGrid
            navigationItemViewModel.Children.Add(new NavigationItemViewModel("CalendarGrid", calendarListCommand, RibbonPageKey.TimeRibbonPage, new Philosophy[]
            {
                Philosophy.Standard,
                Philosophy.Focus,
                Philosophy.FocusPro
            }));
            //<---- Commands for CalendarGrid NavigationItem

            return navigationItemViewModel;
        }

        /// <summary>
        /// This is an iterator that yields one page. The variable is named jobsPage but carries
        /// TimeRibbonPage and the time tab caption.
        /// </summary>
        public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
        {
            // These keys must match the three navigation item keys registered with
            // RibbonPageKey.TimeRibbonPage above.
            var jobsPage = new RibbonPageViewModel(TimeRibbonStrings.TimeTab, RibbonPageKey.TimeRibbonPage,
                "MediumTimeProfilesGrid",
                "ComponentTimeProfilesGrid",
                "CalendarGrid");

            // The three groups are created up front and put on the page before any command goes
            // into them. The commands added further down reach the page only because the page
            // holds these same group instances.
            var mediumTimeProfileGroup = new RibbonPageGroupViewModel(TimeRibbonStrings.MediumTimeProfileGroup, "MediumTimeProfilesGrid");
            var componentTimeProfileGroup = new RibbonPageGroupViewModel(TimeRibbonStrings.ComponentTimeProfileGroup, "ComponentTimeProfilesGrid");
            var calendarGroup = new RibbonPageGroupViewModel(TimeRibbonStrings.CalendarGroup, "CalendarGrid");

            // The order of the Add calls sets the group order: medium, component, calendar, then
            // print preview, then the common groups.
            jobsPage.Groups.Add(mediumTimeProfileGroup);
            jobsPage.Groups.Add(componentTimeProfileGroup);
            jobsPage.Groups.Add(calendarGroup);

            // The print preview group is built with a caption only and no view key, unlike the
            // three groups above.
            var printGroup = new RibbonPageGroupViewModel(CommonRibbonStrings.GridPrintPreviewGroup);
            printGroup.Commands.Add(ShellCommands.GridPrintPreviewCommand);
            jobsPage.Groups.Add(printGroup);
            

            // Medium time profiles get five commands: new, modify, delete, and the two assign
            // actions for access profiles and for media.
            mediumTimeProfileGroup.Commands.Add(ShellCommands.NewMediumTimeProfileCommand);
            mediumTimeProfileGroup.Commands.Add(ShellCommands.ModifyMediumTimeProfileCommand);
            mediumTimeProfileGroup.Commands.Add(ShellCommands.DeleteMediumTimeProfileCommand);
            mediumTimeProfileGroup.Commands.Add(ShellCommands.MediumTimeProfileAssignAccessProfileCommand);
            mediumTimeProfileGroup.Commands.Add(ShellCommands.MediumTimeProfileAssignMediumCommand);

            // Component time profiles get four, the last one assigning electronic components.
            componentTimeProfileGroup.Commands.Add(ShellCommands.NewComponentTimeProfileCommand);
            componentTimeProfileGroup.Commands.Add(ShellCommands.ModifyComponentTimeProfileCommand);
            componentTimeProfileGroup.Commands.Add(ShellCommands.DeleteComponentTimeProfileCommand);
            componentTimeProfileGroup.Commands.Add(ShellCommands.ComponentTimeProfileAssignElectronicComponentsCommand);

            // Calendars get new, modify, delete, and assignment of an electronic component.
            calendarGroup.Commands.Add(ShellCommands.NewCalendarCommand);
            calendarGroup.Commands.Add(ShellCommands.ModifyCalendarCommand);
            calendarGroup.Commands.Add(ShellCommands.DeleteCalendarCommand);
            calendarGroup.Commands.Add(ShellCommands.AssignElectronicComponentToCalendarCommand);

            // The common groups are appended last, with the same three false flags the jobs page
            // passes.
            AddCommonGroups(jobsPage.Groups, false, false, false);

            // The single page is yielded, after which the iterator ends.
            yield return jobsPage;
        }
    }
}
