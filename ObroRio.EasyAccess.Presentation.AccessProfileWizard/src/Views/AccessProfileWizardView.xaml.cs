namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views
{
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary> The access profile wizard: the current step's view with the wizard's buttons. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class AccessProfileWizardView : UserControl
    {
        public AccessProfileWizardView()
        {
            this.InitializeComponent();
        }
    }
}
