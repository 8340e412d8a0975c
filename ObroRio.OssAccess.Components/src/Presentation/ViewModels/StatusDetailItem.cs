/*
 * Holds a status detail entry's text, icon and visibility; omitted arguments give null text and
 * icon, shown.
 */
using ObroRio.OssAccess.UI.Duotones.Molecules;

namespace ObroRio.OssAccess.Components.Presentation.ViewModels;

public record StatusDetailItem(string text = null, string icon = null, bool visible = true) : IStatusDetailItem
{
    public string Text { get; set; } = text;

    /// <summary>
    /// Init-only, unlike Text and Visible, so changeable only at construction or through a
    /// with-expression.
    /// </summary>
    public string Icon { get; init; } = icon;

    public bool Visible { get; set; } = visible;
}
