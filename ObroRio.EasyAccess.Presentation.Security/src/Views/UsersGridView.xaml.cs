/*
 * Code-behind for the users grid view: it restores the grid layout when constructed and saves it
 * on request, both under one fixed key through the injected persister.
 */
using System;
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    public partial class UsersGridView : UserControl, ICanSaveMyLayout
    {
        private const string ViewName = "Security.UsersGrid";
        private readonly IGridLayoutPersister layoutPersister;

        public UsersGridView(IGridLayoutPersister layoutPersister)
        {
            if(layoutPersister == null)
                throw new ArgumentNullException("layoutPersister");


            // This runs before LoadLayout because InitializeComponent is what sets up the
            // UsersGrid field.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.UsersGrid, ViewName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.UsersGrid, ViewName);
        }
    }
}
