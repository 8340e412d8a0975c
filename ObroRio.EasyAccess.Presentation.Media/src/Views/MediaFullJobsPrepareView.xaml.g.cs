namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.CustomControls;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;

    /// <summary>
    /// MediaFullJobsPrepareView
    /// </summary>
    [PhilosophySpecific(new [] {
            ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.FocusPro, 
            ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.Focus, 
            ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.Standard})]
    public sealed partial class MediaFullJobsPrepareView : System.Windows.Controls.UserControl, ICanSaveMyLayout {
        
        private const string GrdItemsToAssignName = "Media.FullJobs.GrdItemsToAssign";

        private const string GrdItemsToUnassignName = "Media.FullJobs.GrdItemsToUnassign";

        #pragma warning disable 649

        private readonly IGridLayoutPersister layoutPersister;

        #pragma warning restore 649

        /// <summary>
        /// Initializes a new instance of the MediaFullJobsPrepareView type.
        /// </summary>
        /// <param name="layoutPersister">The grid layout persister.</param>
        public MediaFullJobsPrepareView(IGridLayoutPersister layoutPersister) {
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        /// <summary>
        /// Saves user interface layout of the editor.
        /// </summary>
        public void SaveLayout() {
            this.layoutPersister.SaveLayout(this.GrdItemsToAssign, GrdItemsToAssignName);
            this.layoutPersister.SaveLayout(this.GrdItemsToUnassign, GrdItemsToUnassignName);
        }

        /// <summary>
        /// Loads user interface layout into the editor.
        /// </summary>
        public void LoadLayout() {
            this.layoutPersister.LoadLayout(this.GrdItemsToAssign, GrdItemsToAssignName);
            this.layoutPersister.LoadLayout(this.GrdItemsToUnassign, GrdItemsToUnassignName);
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            var modalDialog = this.Parent as ModalDialog;
			
            if (SystemParameters.PrimaryScreenWidth < 1200 && modalDialog != null)
            {
                modalDialog.Width = 900;
            }
        }

    }
}
