namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    using System.Windows.Controls;

    /// <summary>
    /// The frame a detail view is shown in as a modal dialog; a view may narrow it on small
    /// screens.
    /// </summary>
    public class ModalDialog : ContentControl
    {
    }
}
