using System.Windows.Input;
using System.Windows.Media;

namespace ObroRio.EasyAccess.Presentation.Common.Commands
{
    /// <summary>
    /// A shell command that ribbon buttons bind to. The screen that is shown registers the command
    /// that does the work and unregisters it when it is cleaned up; with none registered the
    /// button is disabled.
    /// </summary>
    public interface ICommandWrapper : ICommand
    {
        string Caption { get; }

        string Hint { get; }

        string Name { get; }

        ImageSource SmallGlyph { get; }

        ImageSource LargeGlyph { get; }

        void RegisterCommand(ICommand command);

        void UnregisterCommand();
    }
}
