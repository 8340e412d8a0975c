namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Views
{
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary> A new component time profile: its name, description and time zones. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class CreateComponentTimeProfileView : UserControl
    {
        public CreateComponentTimeProfileView()
        {
            this.InitializeComponent();
        }
    }
}
