/*
 * Carries the clicked table header and its key to header-click handlers.
 */
using Microsoft.AspNetCore.Components;
using ObroRio.OssAccess.UI.Duotones.Atoms;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Table;
public record HeaderClickEventArgs(IHeader Header, string Key);
