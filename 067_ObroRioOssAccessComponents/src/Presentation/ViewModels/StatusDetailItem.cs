using ObroRio.OssAccess.UI.Duotones.Molecules;

namespace ObroRio.OssAccess.Components.Presentation.ViewModels;

/// <summary>
/// Equal only when Text, Icon and Visible all match; shown by default.
/// </summary>
public record StatusDetailItem(string Text, string Icon, bool Visible = true) : IStatusDetailItem;
