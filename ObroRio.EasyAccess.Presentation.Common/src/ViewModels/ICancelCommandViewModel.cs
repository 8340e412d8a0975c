using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary><c>ICommand</c> for view-events which just closes and releases the view (e.g. when the "Cancel-Button" is pressed).</summary>
    public interface ICancelCommandViewModel
    {
        /// <summary>It is used for events like closing the view when e.g. "Cancel-Button" is pressed.</summary>
        ICommand CancelCommand { get; }
    }
}
