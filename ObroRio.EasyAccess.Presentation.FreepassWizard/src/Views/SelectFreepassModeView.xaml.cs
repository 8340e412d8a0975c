namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Views
{
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary> The freepass mode and the start and end dates of the freepass. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class SelectFreepassModeView : UserControl
    {
        public SelectFreepassModeView()
        {
            this.InitializeComponent();
        }
    }
}
