using DevExpress.Xpf.Grid;

namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// Exports the rows of a grid to a file the user chooses.
    /// </summary>
    public interface IGridExporter
    {
        void ExportToXls(GridControl grid);

        void ExportGeneric(GridControl grid, string defaultFileName);
    }
}
