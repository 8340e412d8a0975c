using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    /// <summary>
    /// Add and edit dialog of a FocusPro medium; MediumDetailController selects its first tab on
    /// every open.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public partial class MediumDetailView : UserControl
    {
        public MediumDetailView()
        {
            InitializeComponent();
        }
    }
}
