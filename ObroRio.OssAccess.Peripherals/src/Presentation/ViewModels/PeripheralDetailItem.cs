/*
 * Holds a status detail's text, icon and visibility, with text, visibility and disabled state
 * changeable after construction.
 */
using ObroRio.OssAccess.UI.Duotones.Molecules;

namespace ObroRio.OssAccess.Peripherals.Presentation.ViewModels;

public record PeripheralDetailItem(string Text, string Icon, bool Visible = true) : IStatusDetailItem
{
    /// <summary>
    /// Redeclared with a setter, initialized from the parameter; the generated positional property
    /// would be init-only.
    /// </summary>
    public string Text { get; set; } = Text;

    public bool Visible { get; set; } = Visible;

    /// <summary>
    /// Not a constructor parameter, so it starts false.
    /// </summary>
    public bool Disabled { get; set; }
}
