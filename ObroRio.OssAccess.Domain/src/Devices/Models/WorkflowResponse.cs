/*
 * Carries a workflow return code; payload and status are optional and default to null.
 */
namespace ObroRio.OssAccess.Domain.Devices.Models
{
    public record WorkflowResponse<TResponse>(
        WorkflowCommandsReturnCode ReturnCode,
        TResponse? ResponseObject = default,
        string? Status = default
        );
}
