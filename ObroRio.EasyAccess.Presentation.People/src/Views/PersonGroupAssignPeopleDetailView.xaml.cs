/*
 * Detail view pairing a grid of people assigned to a group with a grid of unassigned people. Both
 * layouts are restored on construction and saved on request.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.People.Views
{
    /// <summary>
    /// Interaction logic for PersonGroupAssignPeopleDetailView.xaml
    /// </summary>
    public sealed partial class PersonGroupAssignPeopleDetailView : UserControl, ICanSaveMyLayout
    {
        #region Constants and Fields

        /// <summary>
        /// These are the keys the two grid layouts are stored under, and changing one loses the
        /// layout saved under the old value.
        /// </summary>
        private const string GrdAssignedPersonLeftName = "Person.PersonGroupAssignPeople.GrdAssignedPerson";
        private const string GrdUnAssignedPersonRightName = "Person.PersonGroupAssignPeople.GrdUnAssignedPerson";

        private readonly IGridLayoutPersister layoutPersister;

        #endregion

        #region Constructors and Destructors

        public PersonGroupAssignPeopleDetailView(IGridLayoutPersister layoutPersister)
        {
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;

            // Loads only after layoutPersister is assigned, because LoadLayout passes both grids
            // to it.
            this.LoadLayout();
        }

        #endregion

        #region Public Methods and Operators

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdAssignedPerson, GrdAssignedPersonLeftName);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedPerson, GrdUnAssignedPersonRightName);
        }

        /// <summary>
        /// Mirrors SaveLayout grid for grid and key for key.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdAssignedPerson, GrdAssignedPersonLeftName);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedPerson, GrdUnAssignedPersonRightName);
        }

        #endregion
    }
}
