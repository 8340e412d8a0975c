using System.Linq;
using System.Threading.Tasks;

using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Entities.Job;
using ObroRio.OssAccess.Domain.Devices.Models;

namespace ObroRio.OssAccess.Components.Domain.Devices.Models;

/// <summary>
/// Represents the updating of a component.
/// </summary>
/// <seealso cref="ObroRio.OssAccess.Domain.Devices.Models.CommunicationGenerateDeviceCommands&lt;ObroRio.OssAccess.Domain.Devices.Entities.Job.DoComponentJobResponse&gt;" />
public class GetUpdateForComponent(DoComponentJob doComponentJob) : CommunicationGenerateDeviceCommands<DoComponentJobResponse>
{
	private readonly DoComponentJob doComponentJob = doComponentJob;

	/// <summary>
	/// Builds the response object.
	/// </summary>
	/// <returns>An instance of the object is returned to be filled with the command's data.</returns>
	public override DoComponentJobResponse BuildResponseObject() => new();

	/// <summary>
	/// Gets the list of commands from data access.
	/// </summary>
	/// <returns>Returns the list of commands from the database.</returns>
	public override ICommandExecutionList GetListOfCommandsFromDataAccess()
	{
		// The disconnect is appended after the stored job commands, so the component is released
		// only once every job command has run.
		ICommandExecutionList result = doComponentJob.ComponentCommands.ToCommandExecutionList(DeviceCommandFactory.Instance);
		result.AddCommand(new DisconnectComponentCommand());

		return result;
	}

	/// <summary>
	/// Gets the begin steps to the component.
	/// </summary>
	/// <param name="deviceCommunication">The device communication.</param>
	/// <returns>Methods to be executed will be returned.</returns>
	public override async Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
	{
		// This job has no steps before or after the stored commands; all work comes from
		// GetListOfCommandsFromDataAccess.
		return await Task.FromResult(WorkflowCommandsReturnCode.Continue);
	}

	/// <summary>
	/// Gets the end steps to the component.
	/// </summary>
	/// <param name="deviceCommunication">The device communication.</param>
	/// <returns>Methods to be executed will be returned.</returns>
	public override async Task<WorkflowCommandsReturnCode> SendListOfAfterSendCommands(IDeviceCommunicationHandler deviceCommunication)
	{
		return await Task.FromResult(WorkflowCommandsReturnCode.Continue);
	}

	/// <summary>
	/// Handles the data access error.
	/// </summary>
	/// <param name="deviceCommunication">The device communication.</param>
	/// <returns>
	/// If the method returns true it signals to restart the execution. If it is false the execution will be aborted.
	/// </returns>
	public override bool HandleDataAccessError(IDeviceCommunicationHandler deviceCommunication)
	{
		// The disconnect is started without awaiting it, so the method returns before the
		// component answers and any failure of that send is not observed here.
		_ = deviceCommunication.SendReceiveAsync<DisconnectComponentResponse>(new DisconnectComponentCommand());
		// Returning true asks the workflow to restart execution after a data access error instead
		// of aborting.
		return true;
	}
}
