/*
 * Code-behind for the transaction grid used under the Focus and Standard philosophies. Saving and
 * loading layout, Excel export and print preview of the TransactionGrid control are all handed to
 * injected services. The constructor rejects null services, builds the XAML content, stores the
 * services and then restores the saved layout.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Transactions.Views.StandardAndFocus
{
    /// <summary>
    /// Interaction logic for TransactionGridView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus, Philosophy.Standard)]
    public sealed partial class TransactionGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid, ISynchronizationAware
    {
        /// <summary>
        /// Key for the persisted layout; the view for the other philosophies uses the same string,
        /// so both views read and write one stored layout.
        /// </summary>
        private const string ViewName = "Transactions.TransactionGrid";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridExporter gridExporter;
        private readonly IGridPrintPreview gridPrintPreview;

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.TransactionGrid, ViewName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.TransactionGrid, ViewName);
        }

        public TransactionGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IGridPrintPreview gridPrintPreview)
        {
            if (layoutPersister == null)
            {
                throw new ArgumentNullException(nameof(layoutPersister));
            }

            if (gridExporter == null)
            {
                throw new ArgumentNullException(nameof(gridExporter));
            }

            if (gridPrintPreview == null)
            {
                throw new ArgumentNullException(nameof(gridPrintPreview));
            }

            // Runs after the null checks and before LoadLayout, because TransactionGrid only
            // exists once the XAML content is built.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridExporter = gridExporter;
            this.gridPrintPreview = gridPrintPreview;

            // Relies on layoutPersister having been assigned just above; calling it earlier would
            // dereference a null field.
            this.LoadLayout();
        }

        public void ExportToXls()
        {
            this.gridExporter.ExportToXls(this.TransactionGrid);
        }

        public void ShowPrintPreview()
        {
            // The owner window is found from Parent, so this needs the view to be placed in a
            // tree, since Window.GetWindow throws on a null argument.
            this.gridPrintPreview.ShowPrintPreview(this.TransactionGrid, Window.GetWindow(this.Parent));
        }
    }
}
