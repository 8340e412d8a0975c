namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views
{
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary> A new access profile: its name, description and dates. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class CreateAccessProfileView : UserControl
    {
        public CreateAccessProfileView()
        {
            this.InitializeComponent();
        }
    }
}
