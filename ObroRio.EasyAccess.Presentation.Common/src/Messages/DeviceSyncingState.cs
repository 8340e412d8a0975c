/*
 * Lists the device syncing states: None, or StartedSep, FinishedSep and FailedSep.
 */
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Common.Messages
{
    public enum DeviceSyncingState
    {
        None,

        StartedSep,

        FinishedSep,

        FailedSep
    }
}
