/*
 * Contract for handling pending form edits, reporting the outcome as a bool.
 */
namespace ObroRio.OssAccess.Infrastructure.Services;

public interface IEditFormService
{
    Task<bool> HandlePendingEditsAsync();
}
