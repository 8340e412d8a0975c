using Prism.Commands;

namespace ObroRio.OssAccess.UI.Duotones.Commands;

/// <summary>
/// The submit command that the primary button of a modal runs: modal contents register their own
/// command with it for as long as they are shown.
/// </summary>
public interface IModalApplicationCommands
{
    CompositeCommand SubmitCommand { get; }
}
