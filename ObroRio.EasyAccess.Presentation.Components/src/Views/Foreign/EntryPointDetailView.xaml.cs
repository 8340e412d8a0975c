using ObroRio.EasyAccess.Common.Core.Philosophy;
using System.Windows.Controls;
namespace ObroRio.EasyAccess.Presentation.Components.Views.Foreign
{
    /// <summary>
    /// Interaction logic for EntryPointDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public partial class EntryPointDetailView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntryPointDetailView" /> class.
        /// </summary>
        public EntryPointDetailView()
        {
            // Builds the four drop-down lists named in the XAML, so they stay null until this call
            // returns.
            this.InitializeComponent();
        }
    }
}
