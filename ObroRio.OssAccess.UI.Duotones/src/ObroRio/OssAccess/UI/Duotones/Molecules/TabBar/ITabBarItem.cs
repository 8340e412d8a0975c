/*
 * One tab of a tab bar: its title, active state and click handler.
 */
namespace ObroRio.OssAccess.UI.Duotones.Molecules.TabBar;

public interface ITabBarItem
{
    string Title { get; }

    bool Active { get; }

    EventCallback OnClick { get; }
}
