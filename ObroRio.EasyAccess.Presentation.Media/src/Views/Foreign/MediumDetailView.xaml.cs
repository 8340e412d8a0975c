using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.Media.Views.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public partial class MediumDetailView : UserControl
    {
        /// <summary>
        /// Used only for Foreign plans, per the PhilosophySpecific attribute.
        /// </summary>
        public MediumDetailView()
        {
            // Loads the layout defined in the markup; without it the view stays empty.
            InitializeComponent();
        }
    }
}
