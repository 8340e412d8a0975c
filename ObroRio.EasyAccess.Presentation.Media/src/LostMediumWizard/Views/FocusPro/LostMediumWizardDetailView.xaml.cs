/*
 * Saves and restores the column layouts of four grids (denied and available door groups, denied
 * and available electronic components) through an injected grid layout persister. Each grid is
 * paired with a fixed key string. The constructor restores all four layouts as soon as the
 * controls exist, and SaveLayout writes them back under the same keys.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.Views.FocusPro
{
    /// <summary>
    /// Interaction logic for LostMediumWizardDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
#pragma warning disable S3881
    public sealed partial class LostMediumWizardDetailView : UserControl, ICanSaveMyLayout
#pragma warning restore S3881
    {
        /// <summary>
        /// The two electronic component keys hold the same strings as the Standard and Focus view
        /// of this wizard, so both views address their component grids by identical keys.
        /// </summary>
        private const string GrdDeniedDoorGroupsLeftName = "Media.LostMedium.GrdDeniedDoorGroups";
        private const string GrdAvailableDoorGroupsRightName = "Media.LostMedium.GrdAvailableDoorGroups";
        private const string GrdDeniedElectronicComponentsLeftName = "Media.LostMedium.GrdDeniedElectronicComponents";
        private const string GrdAvailableElectronicComponentsRightName = "Media.LostMedium.GrdAvailableElectronicComponents";

        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// Constructor for focus pro lost medium wizard detail view.
        /// </summary>
        /// <param name="layoutPersister">The grid layout persister</param>
        public LostMediumWizardDetailView(IGridLayoutPersister layoutPersister)
        {
            // InitializeComponent creates the grid fields that LoadLayout reads, so it has to run
            // before the layouts are loaded.
            InitializeComponent();

            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        /// <inheritdoc />
        public void SaveLayout()
        {
            // Each grid must keep the same key here and in LoadLayout; otherwise a grid is saved
            // under one name and read under another.
            layoutPersister.SaveLayout(GrdDeniedDoorGroups, GrdDeniedDoorGroupsLeftName);
            layoutPersister.SaveLayout(GrdAvailableDoorGroups, GrdAvailableDoorGroupsRightName);
            layoutPersister.SaveLayout(GrdDeniedElectronicComponents, GrdDeniedElectronicComponentsLeftName);
            layoutPersister.SaveLayout(GrdAvailableElectronicComponents, GrdAvailableElectronicComponentsRightName);
        }

        /// <inheritdoc />
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdDeniedDoorGroups, GrdDeniedDoorGroupsLeftName);
            layoutPersister.LoadLayout(GrdAvailableDoorGroups, GrdAvailableDoorGroupsRightName);
            layoutPersister.LoadLayout(GrdDeniedElectronicComponents, GrdDeniedElectronicComponentsLeftName);
            layoutPersister.LoadLayout(GrdAvailableElectronicComponents, GrdAvailableElectronicComponentsRightName);
        }
    }
}
