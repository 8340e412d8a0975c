/*
 * Each instance provides one Prism CompositeCommand as SubmitCommand; executing it runs the child
 * commands registered with it.
 */
using Prism.Commands;

namespace ObroRio.OssAccess.UI.Duotones.Commands;

internal class ModalApplicationCommands : IModalApplicationCommands
{
    public CompositeCommand SubmitCommand { get; } = new CompositeCommand();
}
