using DevExpress.Xpf.Grid;

namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// Stores and restores the column layout of a grid under a view name for the current user.
    /// </summary>
    public interface IGridLayoutPersister
    {
        void SaveLayout(GridControl grid, string viewName);

        void LoadLayout(GridControl grid, string viewName);

        void RemoveAllLayouts();
    }
}
