using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
    /// <summary>
    /// The view, which is the main view of the running wizard.
    /// Contains the sub-view of the wizard page as a parameter.
    /// </summary>
    public interface IWizardStepView
    {
        /// <summary>
        /// Current visible page view of the wizard.
        /// Changes during the wizard running.
        /// </summary>
        FrameworkElement CurrentView { set; get; }
    }
}
