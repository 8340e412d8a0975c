namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard.Views
{
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary> The media block wizard: the current step's view with the wizard's buttons. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class MediaBlockWizardView : UserControl
    {
        public MediaBlockWizardView()
        {
            this.InitializeComponent();
        }
    }
}
