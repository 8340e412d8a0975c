using ObroRio.OssAccess.UI.Duotones.Molecules;

namespace ObroRio.OssAccess.Peripherals.Presentation.ViewModels;

public record PeripheralDetailItem(string Text, string Icon, bool Visible = true) : IStatusDetailItem
{
    /// <summary>
    /// Counts toward record equality, so changing it changes the hash code.
    /// </summary>
    public bool Disabled { get; set; }
}
