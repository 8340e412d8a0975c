/*
 * Kebab menu entry record with title, active flag, optional click callback and optional nested
 * submenu items.
 */
using Microsoft.AspNetCore.Components;
using ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;

namespace ObroRio.OssAccess.Presentation.Common.ViewModels
{
    public record KebabMenuModel(string Title = default, bool Active = true, EventCallback? OnClick = default, IEnumerable<IKebabMenu>? MenuItems = default) : IKebabMenu;
}
