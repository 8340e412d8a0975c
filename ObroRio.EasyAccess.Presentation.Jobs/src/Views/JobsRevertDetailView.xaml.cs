using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Jobs.Views
{
    /// <summary>
    /// Interaction logic for JobsRevertDetailView.xaml
    /// </summary>
    public sealed partial class JobsRevertDetailView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// The stored layout key for the revert grid. Renaming it drops the layout users have
        /// already saved.
        /// </summary>
        private const string GrdRevertJobsName = "Jobs.JobsRevert.GrdRevertJobs";

        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="layoutPersister">Layout persister service</param>
        public JobsRevertDetailView(IGridLayoutPersister layoutPersister)
        {
            // Unlike the grid views, there is no null check here, so a null persister fails only
            // at LoadLayout, with a NullReferenceException.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        /// <summary>
        /// Save layout event.
        /// </summary>
        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(GrdRevertJobs, GrdRevertJobsName);
        }

        /// <summary>
        /// Load layout event.
        /// </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(GrdRevertJobs, GrdRevertJobsName);
        }
    }
}
