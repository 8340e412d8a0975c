/*
 * Lets wizard pages tell their host that the wizard has finished, and switch the host's Previous,
 * Next and Save buttons.
 */
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
    public interface IWizardHost
    {
        void OnWizardFinished();
        // booleans represent visibility of the buttons
        bool PreviousEnabled { get; set; }
        bool NextEnabled { get; set; }
        bool SaveEnabled { get; set; }
    }
}
