namespace ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;

/// <summary>
/// A menu entry; entries with MenuItems open a sub menu.
/// </summary>
public interface IKebabMenu
{
    string Title { get; }

    bool Active { get; }

    EventCallback? OnClick { get; }

    IEnumerable<IKebabMenu>? MenuItems { get; }
}
