using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// A grid view model whose grid adds rows itself; the handler fills each new row.
    /// </summary>
    public interface IEditableGrid
    {
        void AddNewRow(object sender, AddingNewEventArgs e);
    }
}
