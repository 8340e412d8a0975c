/*
 * Outcome of a device operation: failure, device not found, or success.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers
{
    public enum DeviceResult
    {
        Error,
        NotFound,
        Ok
    }
}
