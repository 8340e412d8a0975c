/*
 * Describes a status bar icon with an optional mini-status overlay whose display settings can
 * change after construction.
 */
namespace ObroRio.OssAccess.Presentation.StatusBar.ViewModels;

public record StatusIconViewModel(string Icon, string? MiniStatusIcon = default, 
    string? MiniStatusType=default, bool Animate = false)
{
    /// <summary>
    /// Not a constructor parameter, so each new instance starts disabled until set to false.
    /// </summary>
    public bool Disabled { get; set; }=true;

    /// <summary>
    /// Redeclared with a setter, so this and the next two values stay mutable while Icon stays
    /// init-only.
    /// </summary>
    public string? MiniStatusIcon { get; set; } = MiniStatusIcon;

    public string? MiniStatusType { get; set; } = MiniStatusType;

    public bool Animate { get; set; } = Animate;
}
