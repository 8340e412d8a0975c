/*
 * Code-behind for the view that chooses an access profile, restoring and storing the layout of six
 * grids through an injected IGridLayoutPersister. Each grid has its own fixed key, prefixed with
 * the wizard and step name. The constructor loads every layout right after InitializeComponent,
 * and SaveLayout writes the same six grids with the same keys. A grid added to the XAML needs a
 * key and a line in both methods.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Views
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class ChooseAccessProfileView : ICanSaveMyLayout
    {
        private readonly IGridLayoutPersister layoutPersister;
        /// <summary>
        /// One key per grid; giving two grids the same key would make them overwrite each other's
        /// saved layout.
        /// </summary>
        private const string GrdAccessProfilesName = "AccessProfileWizard.ChooseAccessProfile.GrdAccessProfiles";
        private const string GrdDoorGroupsName = "AccessProfileWizard.ChooseAccessProfile.GrdDoorGroups";
        private const string GrdElectronicComponentsName = "AccessProfileWizard.ChooseAccessProfile.GrdElectronicComponents";
        private const string GrdAllowedComponentsName = "AccessProfileWizard.ChooseAccessProfile.GrdAllowedComponents";
        private const string GrdDeniedComponentsName = "AccessProfileWizard.ChooseAccessProfile.GrdDeniedComponents";
        private const string GrdAssignedMediaName = "AccessProfileWizard.ChooseAccessProfile.GrdAssignedMedia";

        public ChooseAccessProfileView(IGridLayoutPersister layoutPersister)
        {
            // InitializeComponent loads the XAML and creates the six named grids, so LoadLayout
            // cannot run before it.
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        public void LoadLayout()
        {
            // Loads each grid in turn; the order here need not match SaveLayout, since each grid
            // is looked up by its own key.
            layoutPersister.LoadLayout(GrdAccessProfiles, GrdAccessProfilesName);
            layoutPersister.LoadLayout(GrdDoorGroups, GrdDoorGroupsName);
            layoutPersister.LoadLayout(GrdElectronicComponents, GrdElectronicComponentsName);
            layoutPersister.LoadLayout(GrdAllowedComponents, GrdAllowedComponentsName);
            layoutPersister.LoadLayout(GrdDeniedComponents, GrdDeniedComponentsName);
            layoutPersister.LoadLayout(GrdAssignedMedia, GrdAssignedMediaName);
        }

        public void SaveLayout()
        {
            // Must cover the same six grid and key pairs as LoadLayout, or a grid's changes would
            // not be restored next time.
            layoutPersister.SaveLayout(GrdAccessProfiles, GrdAccessProfilesName);
            layoutPersister.SaveLayout(GrdDoorGroups, GrdDoorGroupsName);
            layoutPersister.SaveLayout(GrdElectronicComponents, GrdElectronicComponentsName);
            layoutPersister.SaveLayout(GrdAllowedComponents, GrdAllowedComponentsName);
            layoutPersister.SaveLayout(GrdDeniedComponents, GrdDeniedComponentsName);
            layoutPersister.SaveLayout(GrdAssignedMedia, GrdAssignedMediaName);
        }
    }
}
