using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Visualization.Views
{
    /// <summary>
    /// Interaction logic for MessageBoardView.xaml
    /// </summary>
    public partial class MessageBoardView : UserControl
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoardView"/> class.
        /// </summary>
        public MessageBoardView()
        {
            // The view declares only an empty grid, so this call loads nothing beyond the control
            // itself.
            this.InitializeComponent();
        }

        #endregion Public Constructors
    }
}
