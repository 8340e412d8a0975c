/*
 * Builds the navigation group and the ribbon page for the components area, which covers electronic
 * components, mechanical components, entry points and door groups. CreateNavigationGroup makes one
 * command for each list and attaches it to a child item keyed by a view name. CreateRibbonPages
 * builds a page whose groups of shell commands are keyed by those same four names. Because these
 * name strings link the two methods, a name changed in one place must also be changed in the
 * other.
 */
using System.Collections.Generic;
 using ObroRio.EasyAccess.Presentation.Common;
 using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.Navigation;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.Ribbon;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.Components
{
	public class ComponentsNavigationItems : NavigationItemsFactoryBase
	{
		/// <summary>
		/// Both services are passed straight to the base class, and this class keeps no state of
		/// its own; CreateRibbonPages later reads ShellCommands from the base.
		/// </summary>
		public ComponentsNavigationItems(INavigator navigator, IShellCommands shellCommands) : 
            base(navigator, shellCommands) { }

		/// <summary>
		/// Builds one command per list view, then a parent item whose children wrap those commands,
		/// and binds the group's command visibility before returning it.
		/// </summary>
		public override NavigationItemViewModel CreateNavigationGroup()
		{
            // Every command uses the base's NavigateToView as its action. CanNavigate() is called
            // again for each command here, and its result is passed in at construction.
            var electronicCompAction = new CommandViewModel(
                NavigationStrings.ElectronicComponentsListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/elecomp-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/elecomp-list-32.png")
            };
            
            var mechanicaCompAction = new
                CommandViewModel(
                NavigationStrings.MechanicalComponentsListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/mechcomp-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/mechcomp-list-32.png")
            };

            var entryPointAction = new CommandViewModel(
                NavigationStrings.EntryPointsListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/entrypoint-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/entrypoint-list-32.png")
            };

            var doorGroupsAction = new CommandViewModel(
                NavigationStrings.DoorGroupsListItem, NavigateToView, CanNavigate())
            {
                SmallGlyph = GlyphHelper.GetGlyph("/Images/doorgroup-list-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/doorgroup-list-32.png")
            };
            
            // The parent item reuses the electronic components command and key, so activating the
            // group header runs the same command as the first child.
            var componentItems = new NavigationItemViewModel("ElectronicComponentsGrid")
            {
                Caption = NavigationStrings.ComponentsGroup,
                Command = electronicCompAction,
                BarGlyph = GlyphHelper.GetGlyph("/Images/components-24.png"),
                MenuGlyph = GlyphHelper.GetGlyph("/Images/components-16.png")
            };
            
            // The order of the Add calls sets the order of the children. Only this child and the
            // door groups child pass Philosophy values; the mechanical and entry point children
            // pass none.
            componentItems.Children.Add(new NavigationItemViewModel(
                "ElectronicComponentsGrid", electronicCompAction, 
                RibbonPageKey.ComponentsRibbonPage, 
                Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro));

            componentItems.Children.Add(new NavigationItemViewModel(
                "MechanicalComponentsGrid", mechanicaCompAction,
                RibbonPageKey.ComponentsRibbonPage));

            componentItems.Children.Add(new NavigationItemViewModel(
                "EntryPointsGrid", entryPointAction,
                RibbonPageKey.ComponentsRibbonPage));

            componentItems.Children.Add(new NavigationItemViewModel(
                "DoorGroupsGrid", doorGroupsAction, 
                RibbonPageKey.ComponentsRibbonPage, Philosophy.FocusPro));

		    // This runs after all four children are added, so the binder receives the complete
		    // group.
		    NavigationGroupViewUpdater.BindNavigationGroupCommandVisibility(componentItems);
            return componentItems;
        }

        /// <summary>
        /// Because this is an iterator, nothing is built until the result is enumerated, and each
        /// enumeration creates new view models.
        /// </summary>
        public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
		{
            // The page lists all four view names, which are the keys used by the navigation
            // children.
            var page = new RibbonPageViewModel(RibbonStrings.ComponentsTab, RibbonPageKey.ComponentsRibbonPage, 
                "ElectronicComponentsGrid", "MechanicalComponentsGrid", "EntryPointsGrid", "DoorGroupsGrid");

            // This group is tied to both the electronic and the mechanical grids, yet it holds
            // only the status list command.
            var componentsGroup = new RibbonPageGroupViewModel(RibbonStrings.ComponentsGroup,
                "ElectronicComponentsGrid", "MechanicalComponentsGrid");

            var doorGroupsGroup = new RibbonPageGroupViewModel(RibbonStrings.DoorGroupsGroup,
                "DoorGroupsGrid");

            // Although this is named componentsStatusGroup, it takes the electronic components
            // caption and is tied only to the electronic grid.
            var componentsStatusGroup = new RibbonPageGroupViewModel(RibbonStrings.ElectronicComponentsGroup,
                "ElectronicComponentsGrid");

            var mechanicalGroup = new RibbonPageGroupViewModel(RibbonStrings.MechanicalComponentsGroup,
                "MechanicalComponentsGrid");

            var entryPointsGroup = new RibbonPageGroupViewModel(RibbonStrings.EntryPointsGroup,
                "EntryPointsGrid");

            componentsGroup.Commands.Add(ShellCommands.ComponentsStatusListCommand);

            doorGroupsGroup.Commands.Add(ShellCommands.NewDoorGroupCommand);
            doorGroupsGroup.Commands.Add(ShellCommands.ModifyDoorGroupCommand);
            doorGroupsGroup.Commands.Add(ShellCommands.DeleteDoorGroupCommand);

            componentsStatusGroup.Commands.Add(ShellCommands.ModifyElectronicComponentCommand);
            componentsStatusGroup.Commands.Add(ShellCommands.MassModifyElectronicComponentCommand);
            componentsStatusGroup.Commands.Add(ShellCommands.DuplicateElectronicComponentCommand);
            componentsStatusGroup.Commands.Add(ShellCommands.SelectComponentLiveJobsCommand);
            componentsStatusGroup.Commands.Add(ShellCommands.SelectComponentFullJobsCommand);

            mechanicalGroup.Commands.Add(ShellCommands.AddMechanicalComponentCommand);
            mechanicalGroup.Commands.Add(ShellCommands.ModifyMechanicalComponentCommand);
            mechanicalGroup.Commands.Add(ShellCommands.DeleteMechanicalComponentCommand);
            mechanicalGroup.Commands.Add(ShellCommands.ComponentReorderCommand);

            entryPointsGroup.Commands.Add(ShellCommands.AddEntryPointCommand);
            entryPointsGroup.Commands.Add(ShellCommands.EditEntryPointCommand);
            entryPointsGroup.Commands.Add(ShellCommands.DeleteEntryPointCommand);
            entryPointsGroup.Commands.Add(ShellCommands.EntryPointReorderCommand);
            entryPointsGroup.Commands.Add(ShellCommands.EditHierarchyCommand);

            // The order of these Add calls sets the order of the page's groups, and it differs
            // from the order in which the groups were created: mechanical comes first and entry
            // points last.
            page.Groups.Add(mechanicalGroup);
            page.Groups.Add(componentsStatusGroup);
            page.Groups.Add(componentsGroup);
            page.Groups.Add(doorGroupsGroup);
            page.Groups.Add(entryPointsGroup);

            // Common groups go after the page's own groups. Import and the matrix print are included
            // and the report is left out.
            AddCommonGroups(page.Groups, showImport: true, showReport: false, showMatrix: true);

            // Exactly one page is yielded, so the sequence always has a single element.
            yield return page;
		}
	}
}
