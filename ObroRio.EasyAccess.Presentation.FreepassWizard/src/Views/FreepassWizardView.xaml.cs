namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Views
{
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary> The freepass wizard: the current step's view with the wizard's buttons. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class FreepassWizardView : UserControl
    {
        public FreepassWizardView()
        {
            this.InitializeComponent();
        }
    }
}
