/*
 * Builds the Security part of the main navigation: a group with a users-list child, given only to
 * users allowed OpenSecurityGroup, and a ribbon page of user commands. MainWindowController's
 * PrepareNavigation calls both methods through its factory index keyed by NavigationGroups. The
 * ribbon page is built with no permission check.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Localization.Presentation.Users.Navigation;
using ObroRio.EasyAccess.Common.Localization.Presentation.Users.Ribbon;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;

namespace ObroRio.EasyAccess.Presentation.Main.Navigation
{
  public class SecurityNavigationItemsFactory : NavigationItemsFactoryBase
  {
    /// <summary>
    /// Queried on each CreateNavigationGroup call, so the permission is checked when navigation is
    /// built, not when this factory is constructed.
    /// </summary>
    private readonly ICurrentUserManager currentUserManager;

    public SecurityNavigationItemsFactory(ICurrentUserManager currentUserManager, INavigator navigator, IShellCommands shellCommands)
      : base(navigator, shellCommands)
    {
      this.currentUserManager = currentUserManager;
    }

    /// <summary>
    /// Returns null when the user lacks OpenSecurityGroup. PrepareNavigation skips null groups, so
    /// the Security entry then does not appear at all.
    /// </summary>
    public override NavigationItemViewModel CreateNavigationGroup()
    {
      if (!currentUserManager.CanExecute(SecurityActions.OpenSecurityGroup))
      {
        return null;
      }

      // One command instance drives both the group and its child, so both navigate in the same
      // way.
      var command = new CommandViewModel(NavigationStrings.UsersListItem, NavigateToView, CanNavigate())
      {
        SmallGlyph = GlyphHelper.GetGlyph("/Images/user-list-16.png"),
        LargeGlyph = GlyphHelper.GetGlyph("/Images/user-list-32.png")
      };

      // "UsersGrid" is used for the group, its child and the ribbon page, which ties all three to
      // one view name.
      return new NavigationItemViewModel("UsersGrid")
      {
        Caption = NavigationStrings.SecurityGroup,
        Command = command,
        BarGlyph = GlyphHelper.GetGlyph("/Images/security-24.png"),
        MenuGlyph = GlyphHelper.GetGlyph("/Images/security-16.png"),
        Children =
          {
            new NavigationItemViewModel("UsersGrid", command, RibbonPageKey.SecurityRibbonPage)
          }
      };
    }

    public override IEnumerable<RibbonPageViewModel> CreateRibbonPages()
    {
      // RibbonPageKey.SecurityRibbonPage links this page to the navigation child created with the same key.
      var users = new RibbonPageViewModel(RibbonStrings.SecurityTab, RibbonPageKey.SecurityRibbonPage, "UsersGrid");
      var usersGroup = new RibbonPageGroupViewModel(RibbonStrings.UsersGroup);
      usersGroup.Commands.Add(ShellCommands.NewUserCommand);
      usersGroup.Commands.Add(ShellCommands.ModifyUserCommand);
      usersGroup.Commands.Add(ShellCommands.DeleteUserCommand);
      usersGroup.Commands.Add(ShellCommands.AssignLockingPlanToUserCommand);
      users.Groups.Add(usersGroup);
      AddCommonGroups(users.Groups, false, false, false);

      // Deferred: the page is built only when the sequence is enumerated, which
      // PrepareNavigation's AddRange does at once. Each enumeration creates new view models.
      yield return users;
    }
  }
}
