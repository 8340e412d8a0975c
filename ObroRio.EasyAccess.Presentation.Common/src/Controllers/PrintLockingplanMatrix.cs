/*
 * Asks, through the view-model base's messenger, for the modal dialog registered as
 * "MatrixPrintingOptions" to open, with no payload.
 */
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    public class PrintLockingplanMatrix : ViewModelBase, IPrintLockingplanMatrix
    {
        public void PrintLockinplanMatrix()
        {
            MessengerInstance.Send(new OpenModalDialogMessage<object>("MatrixPrintingOptions", null));
        }
    }
}
