/*
 * Shows a dialog that returns a WinForms DialogResult and exposes the dialog's typed data context.
 */
using System.Windows.Forms;

namespace ObroRio.EasyAccess.Presentation.Common.Services
{
    public interface IModalDialogService<T>
    {
        DialogResult ShowDialog();

        T GetDataContext();
    }
}
