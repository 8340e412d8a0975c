/*
 * Runs CommunicationWorkFlow.StartAsync on a single stub step with no communication handler and
 * checks how the step's result becomes the response. Continue ends in Success with the step's
 * built response; FinishedFailed ends in Failure with no response and the workflow's own status in
 * place of the step's; an IOException becomes LossOfCommunication. A second run on the same
 * workflow starts with no status left over from the first.
 */
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Models;
using Xunit;

namespace OssAccess.Tests;

/// <summary>
/// The device workflow every peripheral and component job runs through: the step results the
/// jobs return decide whether it goes on and what the caller gets.
/// </summary>
public class WorkflowTests
{
    /// <summary>
    /// The result is a function so it can also throw when the workflow calls the step.
    /// </summary>
    private class Step(Func<WorkflowCommandsReturnCode> result, string status = null) : CommunicationGenerateDeviceCommands<GenericResponse<string>>
    {
        public override Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
        {
            // The step's status is set before returning, so a failure can be checked against it.
            Status = status;
            return Task.FromResult(result());
        }

        public override GenericResponse<string> BuildResponseObject() => new("medium");
    }

    [Fact]
    public async Task AStepThatGoesOnEndsInSuccessWithTheResponse()
    {
        var response = await new CommunicationWorkFlow().StartAsync(new Step(() => WorkflowCommandsReturnCode.Continue), null);

        Assert.Equal(WorkflowCommandsReturnCode.Success, response.ReturnCode);
        Assert.Equal("medium", response.ResponseObject.Value);
        Assert.True(response.ResponseObject.HasSucceeded());
    }

    [Fact]
    public async Task AFailedStepEndsTheWorkflowWithItsStatusAndNoResponse()
    {
        var response = await new CommunicationWorkFlow().StartAsync(new Step(() => WorkflowCommandsReturnCode.FinishedFailed, "NoMediumDetected"), null);

        Assert.Equal(WorkflowCommandsReturnCode.Failure, response.ReturnCode);
        Assert.Null(response.ResponseObject);
        // The step said "NoMediumDetected", but the response carries the workflow's status
        // instead.
        Assert.Equal("DeviceCommunicationFailed", response.Status);
    }

    [Fact]
    public async Task ARunAfterAFailedOneOnTheSameWorkflowCarriesNoOldStatus()
    {
        var workflow = new CommunicationWorkFlow();
        await workflow.StartAsync(new Step(() => WorkflowCommandsReturnCode.FinishedFailed, "NoMediumDetected"), null);

        // Same instance as the failed run, so a leftover Status would show here.
        var response = await workflow.StartAsync(new Step(() => WorkflowCommandsReturnCode.Continue), null);

        Assert.Equal(WorkflowCommandsReturnCode.Success, response.ReturnCode);
        Assert.Null(response.Status);
    }

    [Fact]
    public async Task ALostConnectionIsReportedAsSuch()
    {
        // The exception is thrown inside the step's send, not while it is constructed.
        var response = await new CommunicationWorkFlow().StartAsync(new Step(() => throw new IOException("port closed")), null);

        Assert.Equal(WorkflowCommandsReturnCode.LossOfCommunication, response.ReturnCode);
        Assert.Null(response.ResponseObject);
    }
}
