/*
 * Lists the states an ELM can report: new, connected, synchronizing or error.
 */
namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    public enum ElmStatusType
    {
        New,
        Connected,
        Synchronizing,
        Error
    }
}
