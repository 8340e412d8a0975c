/*
 * Code-behind for the media assignment view, restoring and storing the layout of its two grids
 * through an injected IGridLayoutPersister. The layout is loaded once in the constructor and saved
 * with the same keys, so both methods must pair each grid with the same key.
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
    public sealed partial class AssignMediaView : ICanSaveMyLayout
    {
        private readonly IGridLayoutPersister layoutPersister;
        /// <summary>
        /// Prefixed with the wizard and step name, so these keys differ from the door group view's
        /// grids of the same name.
        /// </summary>
        private const string GrdItemsToAssignName = "AccessProfileWizard.AssignMedia.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "AccessProfileWizard.AssignMedia.GrdItemsToUnassign";

        public AssignMediaView(IGridLayoutPersister layoutPersister)
        {
            // The grids exist only after InitializeComponent has loaded the XAML, so the layout is
            // loaded after it.
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.LoadLayout(GrdItemsToUnassign, GrdItemsToUnassignName);
        }

        public void SaveLayout()
        {
            // Saving with the keys used in LoadLayout lets the next instance of the view restore
            // this layout.
            layoutPersister.SaveLayout(GrdItemsToAssign, GrdItemsToAssignName);
            layoutPersister.SaveLayout(GrdItemsToUnassign, GrdItemsToUnassignName);
        }
    }
}
