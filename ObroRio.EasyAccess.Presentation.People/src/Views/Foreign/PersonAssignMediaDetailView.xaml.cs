namespace ObroRio.EasyAccess.Presentation.People.Views.Foreign
{
    using System.Windows;
    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;

    /// <summary>
    ///     Interaction logic for PersonAssignMediaDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public sealed partial class PersonAssignMediaDetailView : ICanSaveMyLayout
    {
        /// <summary>
        /// The keys use the "Person." prefix, unlike the grid views' "People." keys, so this layout
        /// is stored separately. Renaming a key discards the layout already saved under it.
        /// </summary>
        private const string GrdAssignedMediumLeftName = "Person.PersonAssignMedia.GrdAssignedMedium";

        private const string GrdUnAssignedMediumRightName = "Person.PersonAssignMedia.GrdUnAssignedMedium";

        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PersonAssignMediaDetailView"/> class.
        /// </summary>
        /// <param name="layoutPersister">
        /// The layout persister.
        /// </param>
        public PersonAssignMediaDetailView(IGridLayoutPersister layoutPersister)
        {
            // Unlike the grid views, this constructor has no null check. A null persister fails
            // inside LoadLayout instead of raising ArgumentNullException.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        /// <summary>
        /// Save the column information for the grid records grid.
        /// </summary>
        public void SaveLayout()
        {
            // The left (assigned) grid is saved before the right (unassigned) one, and each uses
            // its own key so their layouts never mix.
            this.layoutPersister.SaveLayout(this.GrdAssignedMedium, GrdAssignedMediumLeftName);
            this.layoutPersister.SaveLayout(this.GrdUnAssignedMedium, GrdUnAssignedMediumRightName);
        }

        /// <summary>
        /// Load the column information for the grid records grid.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdAssignedMedium, GrdAssignedMediumLeftName);
            this.layoutPersister.LoadLayout(this.GrdUnAssignedMedium, GrdUnAssignedMediumRightName);
        }
    }
}
