using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight.Command;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
    /// <summary>
    /// Interface of the Wizard. Defines views and goes through them.
    /// </summary>
    public interface IWizardNavigator
    {
        /// <summary>
        /// Forward-back list of the views.
        /// View activated is always the last one.
        /// </summary>
        IList<Step> Steps { get; set; }
        /// <summary>
        /// Context of the whole Wizard.Contains shared stored data.
        /// </summary>
        WizardContext WizardContext { get; }
        /// <summary>
        /// Initializes the wizard with the main View.
        /// Sets events and the view.
        /// </summary>
        void InitializeWizardStepView(IWizardStepView wizardStepView);

        /// <summary>
        /// Atlernative initialization method, which is prefered for the use.
        /// The ViewModel gets the pages from the navigator and they decide, which page will be shown.
        /// </summary>
        /// <param name="wizardModalViewModel">Ussualy the navigator host. Sets events and the view.</param>
        void InitializeWizardModalViewModel(IWizardHost wizardModalViewModel);
    }

    /// <summary>Constants used for CommandName in messaging.</summary>
    public static class WizardNavigationNames
    {
        /// <summary>
        /// Values for INavigateWizardCommandMessage.CommandName; receivers compare these strings,
        /// so renaming one breaks the matching.
        /// </summary>
        public const string Next = "Next";
        public const string Previous = "Previous";
        public const string Save = "Save";
        public const string Create = "Create";
        public const string Close = "Close";
        public const string Error = "Error";
    }
}
