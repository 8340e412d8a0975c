/*
 * Hosts the grid of live-job changes and keeps its layout through the injected
 * IGridLayoutPersister, restoring it on construction and writing it when SaveLayout is called.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Focus, Philosophy.Standard)]
    public sealed partial class MediaLiveJobsTransferView : UserControl, ICanSaveMyLayout
    {
        #region Fields

        private const string GrdChangesName = "Media.LiveJobs.GrdChanges";

        private readonly IGridLayoutPersister layoutPersister;

        #endregion Fields

        public MediaLiveJobsTransferView(IGridLayoutPersister layoutPersister)
        {
            // Must run before LoadLayout, since InitializeComponent assigns the GrdChanges field
            // that LoadLayout passes to the persister.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(GrdChanges, GrdChangesName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdChanges, GrdChangesName);
        }
    }
}
