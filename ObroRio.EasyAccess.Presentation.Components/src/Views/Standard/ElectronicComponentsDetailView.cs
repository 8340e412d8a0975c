/*
 * A standard-philosophy user control that keeps the column layouts of its two media grids through
 * an injected IGridLayoutPersister. The constructor builds the XAML content and then restores both
 * layouts. SaveLayout writes them back under the same constant keys, which is what ties each save
 * to the next load.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Components.Views.Standard
{
    [PhilosophySpecific(Philosophy.Standard)]
    public sealed partial class ElectronicComponentsDetailView : UserControl, ICanSaveMyLayout
    {
        private const string GrdAllowedMediaName = "Components.ElectronicComponentsDetail.GrdAllowedMedia";
        private const string GrdAllAvailableMediaName = "Components.ElectronicComponentsDetail.GrdAllAvailableMedia";

        private readonly IGridLayoutPersister layoutPersister;

        
        public ElectronicComponentsDetailView(IGridLayoutPersister layoutPersister)
        {
            // This must come before LoadLayout, because it creates the grid fields that LoadLayout
            // hands to the persister.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdAllowedMedia, GrdAllowedMediaName);
            this.layoutPersister.SaveLayout(this.GrdAllAvailableMedia, GrdAllAvailableMediaName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdAllowedMedia, GrdAllowedMediaName);
            this.layoutPersister.LoadLayout(this.GrdAllAvailableMedia, GrdAllAvailableMediaName);
        }
    }
}
