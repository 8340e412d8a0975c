using ObroRio.EasyAccess.Presentation.Common.Messages;

namespace ObroRio.EasyAccess.Presentation.Common.Navigation
{
    /// <summary>
    /// Opens views and modal dialogs by structure path; NavigateTo returns whether a view was
    /// activated.
    /// </summary>
    public interface INavigator
    {
        /// <summary>
        /// Checking if a navigation is available.
        /// </summary>
        /// <returns>Return false if there is nothing to display (e.g. empty list).</returns>
        bool IsNavigationValid();

        /// <summary>Activates a view for a specified structure path. If view cannot be activated, nothing happens. If view is already active, <paramref name="argument"/> is just passed the active view (opening new instance of view is supported, too).</summary>
        /// <param name="path">ViewName</param>
        /// <param name="argument">Parameter for view. Allowed is null.</param>
        bool NavigateTo(string path, object argument);

        /// <summary>Activates a view for a specified structure path and displays a modal dialog.</summary>
        /// <param name="message">Contains the path and arguments for the navigation.</param>
        void ShowInModalWindow(IOpenModalDialogMessage<object> message);

        /// <summary>
        /// Counterpart of ShowInModalWindow; the message identifies which modal window to close.
        /// </summary>
        void CloseModalWindow(ModalDialogClosedMessage message);

        /// <summary>Used for Navigation cleanup independent of every MVVM-structure.</summary>
        /// <remarks>Depends on what is used in NavigationSet.</remarks>
        void Cleanup();
    }
}
