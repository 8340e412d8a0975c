namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views
{
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary> A new medium time profile: its name, description and time zones. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class CreateMediaTimeProfileView : UserControl
    {
        public CreateMediaTimeProfileView()
        {
            this.InitializeComponent();
        }
    }
}
