/*
 * Lists the start, finish and failure events of job transfers, for media and for components.
 */
namespace ObroRio.EasyAccess.Presentation.Devices.Helpers
{
    public enum JobTransferActions
    {
        MediumStarted,
        MediumFinished,
        MediumFailed,
        ComponentStarted,
        ComponentFinished,
        ComponentFailed
    }
}
