using System.Windows;
using DevExpress.Xpf.Grid;

namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// Prints a grid to a PDF after the user has chosen the page settings.
    /// </summary>
    public interface IGridPrintPreview
    {
        void ShowPrintPreview(GridControl grid, Window owner);
    }
}
