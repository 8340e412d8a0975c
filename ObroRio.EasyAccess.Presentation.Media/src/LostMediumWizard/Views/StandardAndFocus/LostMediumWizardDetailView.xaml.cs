/*
 * Saves and restores the column layouts of the denied and available electronic component grids
 * through an injected grid layout persister, each under a fixed key string. The constructor
 * restores both layouts once the controls exist, and SaveLayout writes them back under the same
 * keys.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.Views.StandardAndFocus
{
    /// <summary>
    /// Interaction logic for LostMediumWizardDetailView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
#pragma warning disable S3881
    public sealed partial class LostMediumWizardDetailView : UserControl, ICanSaveMyLayout
#pragma warning restore S3881
    {
        /// <summary>
        /// These key strings match the electronic component keys of the FocusPro view of this
        /// wizard.
        /// </summary>
        private const string GrdDeniedElectronicComponentsLeftName = "Media.LostMedium.GrdDeniedElectronicComponents";
        private const string GrdAvailableElectronicComponentsRightName = "Media.LostMedium.GrdAvailableElectronicComponents";

        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// Initializes a new instance of the <see cref="LostMediumWizardDetailView"/> class.
        /// </summary>
        /// <param name="layoutPersister">The grid layout persister</param>
        public LostMediumWizardDetailView(IGridLayoutPersister layoutPersister)
        {
            // The grids read by LoadLayout are created here, so this call must come first.
            InitializeComponent();

            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        /// <inheritdoc />
        public void SaveLayout()
        {
            // Each grid uses the same key as in LoadLayout, so saving and loading point at one
            // stored layout.
            layoutPersister.SaveLayout(GrdDeniedElectronicComponents, GrdDeniedElectronicComponentsLeftName);
            layoutPersister.SaveLayout(GrdAvailableElectronicComponents, GrdAvailableElectronicComponentsRightName);
        }

        /// <inheritdoc />
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdDeniedElectronicComponents, GrdDeniedElectronicComponentsLeftName);
            layoutPersister.LoadLayout(GrdAvailableElectronicComponents, GrdAvailableElectronicComponentsRightName);
        }
    }
}
