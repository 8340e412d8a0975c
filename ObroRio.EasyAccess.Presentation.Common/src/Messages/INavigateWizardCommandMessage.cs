namespace ObroRio.EasyAccess.Presentation.Common.Messages
{
    /// <summary> interface for NavigateWizardPageMessage
    /// </summary>
    public interface INavigateWizardCommandMessage
    {
        /// <summary>
        /// gets the direction to which the wizard navigates.
        /// Should be one of the static strings from WizardNavigationNames class
        /// </summary>
        string CommandName { get; }
    }
}
