namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    using DevExpress.Xpf.Grid;

    /// <summary>
    /// The table view of the grids whose rows are edited in place (people, entry points); the
    /// views handle its cell and editor events.
    /// </summary>
    public class EditableTableView : TableView
    {
    }
}
