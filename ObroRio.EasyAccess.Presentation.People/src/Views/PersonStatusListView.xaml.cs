/*
 * List view of person statuses holding one grid. Its layout is restored when the view is built and
 * saved under a single key when SaveLayout is called.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.People.Views
{
    /// <summary>
    /// Interaction logic for PersonStatusListView.xaml
    /// </summary>
    public sealed partial class PersonStatusListView : UserControl, ICanSaveMyLayout
    {
        #region Constants and Fields

        /// <summary>
        /// This is the only layout key here, and SaveLayout and LoadLayout both use it for the
        /// status grid.
        /// </summary>
        private const string ViewName = "Person.PersonStatus";

        private readonly IGridLayoutPersister layoutPersister;

        #endregion

        #region Constructors and Destructors

        public PersonStatusListView(IGridLayoutPersister layoutPersister)
        {
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;

            // Follows the field assignment, since LoadLayout needs the persister.
            this.LoadLayout();
        }

        #endregion

        #region Public Methods and Operators

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdPersonStatus, ViewName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdPersonStatus, ViewName);
        }

        #endregion
    }
}
