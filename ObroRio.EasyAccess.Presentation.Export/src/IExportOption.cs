/*
 * Defines the export choices a dialog exposes: the target folder, a read-only dialog result, which
 * of the two export operations is chosen, and the locking plan export variant.
 */
using ObroRio.EasyAccess.ImportExport.Services;
using System.Windows.Forms;

namespace ObroRio.EasyAccess.Presentation.Export
{
    public enum ExportOperation
    {
        ExportPersonalDataOption, ExportLockingPlanOption
    }

    public interface IExportOption
    {
        string FolderPath { get; set; }

        DialogResult Result { get; }

        ExportOperation SelectedExportOperation { get; set; }

        LockingPlanExportOperation LockingPlanExportOperationSelectedOption { get; set; }
    }
}
