namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views
{
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary> The wizard start screen: access profiles, freepass or media blocking. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class InitialWizardScreenView : UserControl
    {
        public InitialWizardScreenView()
        {
            this.InitializeComponent();
        }
    }
}
