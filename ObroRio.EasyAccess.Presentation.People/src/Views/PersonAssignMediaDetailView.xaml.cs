/*
 * Detail view with two media grids, assigned media on the left and unassigned on the right. Their
 * column layouts are restored on creation and saved on request under separate keys.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.People.Views
{
    /// <summary>
    /// Interaction logic for PersonAssignMediaDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public sealed partial class PersonAssignMediaDetailView : UserControl, ICanSaveMyLayout
    {
        #region Constants and Fields

        /// <summary>
        /// Both keys share the Person.PersonAssignMedia prefix and differ only in the grid name,
        /// which keeps the two layouts apart in storage.
        /// </summary>
        private const string GrdAssignedMediumLeftName = "Person.PersonAssignMedia.GrdAssignedMediumLeft";
        private const string GrdUnAssignedMediumRightName = "Person.PersonAssignMedia.GrdUnAssignedMediumRight";

        private readonly IGridLayoutPersister layoutPersister;

        #endregion

        #region Constructors and Destructors

        public PersonAssignMediaDetailView(IGridLayoutPersister layoutPersister)
        {
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;

            // Called after the persister field is set, since LoadLayout uses it for both grids.
            this.LoadLayout();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Saves both grids under the keys that LoadLayout reads, so the two methods must stay in
        /// step.
        /// </summary>
        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdAssignedMediumLeft, GrdAssignedMediumLeftName);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedMediumRight, GrdUnAssignedMediumRightName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdAssignedMediumLeft, GrdAssignedMediumLeftName);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedMediumRight, GrdUnAssignedMediumRightName);
        }

        #endregion
    }
}
