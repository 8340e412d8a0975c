/*
 * An icon with a text, and whether it is shown.
 */
namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public interface IStatusDetailItem
{
    string Icon { get; }

    string Text { get; }

    bool Visible { get; }
}
