using ObroRio.EasyAccess.Common.Core.Philosophy;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Components.Views
{
    /// <summary>
    /// Detail dialog of an entry point and its components.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public partial class EntryPointDetailView : UserControl
    {
        public EntryPointDetailView()
        {
            this.InitializeComponent();
        }
    }
}
