/*
 * Exposes the WPF ICommand that a view binds to for saving.
 */
using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public interface ISaveCommandViewModel
    {
        ICommand SaveCommand { get; }
    }
}
