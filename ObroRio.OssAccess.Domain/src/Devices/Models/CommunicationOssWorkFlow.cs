/*
 * Runs a three-phase device exchange: pre-send commands, the generator's command list, then
 * post-send commands. Each phase goes through SendCommands, which turns exceptions into return
 * codes. Any non-success code ends the run early. A cancel flag, settable from another caller via
 * Cancel, is checked after each phase and after each listed command. The status text is shared
 * between phases, and the response object collects every reply. OnSuccess runs only when all
 * phases succeed.
 */
using NLog;
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Utility.Logging;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using System.IO;

namespace ObroRio.OssAccess.Domain.Devices.Models;

/// <summary>
/// The default members make each phase a no-op that succeeds with an empty list. Subclasses must
/// supply only the response object.
/// </summary>
public abstract class CommunicationGenerateDeviceCommands<TResponse> : IGenerateDeviceCommands
	where TResponse : IResponse
{
	public string Status { get; protected set; }

	public virtual ICommandExecutionList GetListOfCommandsFromDataAccess()
	{
		return new CommandExecutionList();
	}

	public virtual Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
	{
		return Task.FromResult(WorkflowCommandsReturnCode.Success);
	}

	public virtual Task<WorkflowCommandsReturnCode> SendListOfAfterSendCommands(IDeviceCommunicationHandler deviceCommunication)
	{
		return Task.FromResult(WorkflowCommandsReturnCode.Success);
	}

	public abstract TResponse BuildResponseObject();

	public virtual void OnSuccess(IResponse response)
	{
		response?.OnSuccess();
	}

	public virtual bool HandleDataAccessError(IDeviceCommunicationHandler deviceCommunication)
	{
		return true;
	}

	public virtual void Cancel()
	{
	}
}

public sealed class CommunicationWorkFlow
{
	private readonly NLog.Logger logger;
	private string status;
	private bool cancelRequested;
	private IGenerateDeviceCommands currentCommands;

	/// <summary>
	/// Reports percent done after each listed command as step times index. With 4 commands this
	/// gives 0, 25, 50 and 75, never 100.
	/// </summary>
	public event EventHandler<double> WorkflowProgress;

	public CommunicationWorkFlow()
	{
		logger = LogHelper.GetLogger(GetType());
	}

	public void Cancel()
	{
		cancelRequested = true;
		// Forwards cancellation to the generator currently running, if any. The flag itself is
		// read between steps.
		currentCommands?.Cancel();
	}


	public async Task<WorkflowResponse<TResponse>> StartAsync<TResponse>(CommunicationGenerateDeviceCommands<TResponse> generateDeviceCommands, IDeviceCommunicationHandler deviceCommunication)
		where TResponse : class, IResponse
	{
		cancelRequested = false;
		status = null;
		currentCommands = generateDeviceCommands;
		WorkflowCommandsReturnCode commandsResult;
		TResponse response;
		ICommandExecutionList listOfCommands;
		double progressStep;
		try
		{
			commandsResult = await SendCommands(generateDeviceCommands.SendListOfForSendCommands, deviceCommunication);
			if (commandsResult != WorkflowCommandsReturnCode.Success)
			{
				return new WorkflowResponse<TResponse>(commandsResult, null, status);
			}

			if (cancelRequested)
			{
				return new WorkflowResponse<TResponse>(WorkflowCommandsReturnCode.Canceled, null, null);
			}

			listOfCommands = generateDeviceCommands.GetListOfCommandsFromDataAccess();
			response = generateDeviceCommands.BuildResponseObject();
			progressStep = 0.0;
			if (listOfCommands.Count > 0)
			{
				progressStep = 100.0 / listOfCommands.Count;
			}

			commandsResult = await SendCommands(async delegate
			{
				foreach (var item in ((IEnumerable<ICommandExecution>)listOfCommands).Select((ICommandExecution value, int i) => new { i, value }))
				{
					try
					{
						await item.value.ExecuteAsync(deviceCommunication, response);
						this.WorkflowProgress?.Invoke(this, progressStep * item.i);
					}
					catch (Exception ex) when (ex is GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.ErrorMessageException || ex is GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.ErrorMessageException)
					{
						// The return value is ignored. The rethrow lets SendCommands map the error
						// to NotFound.
						generateDeviceCommands.HandleDataAccessError(deviceCommunication);
						throw;
					}
					if (cancelRequested)
					{
						// Because Canceled is not Success, SendCommands also sets the failure
						// status text for this case.
						return WorkflowCommandsReturnCode.Canceled;
					}
				}
				return WorkflowCommandsReturnCode.Success;
			}, deviceCommunication);
			if (commandsResult != WorkflowCommandsReturnCode.Success)
			{
				return new WorkflowResponse<TResponse>(commandsResult, null, status);
			}

			if (cancelRequested)
			{
				return new WorkflowResponse<TResponse>(WorkflowCommandsReturnCode.Canceled, null, null);
			}

			commandsResult = await SendCommands(generateDeviceCommands.SendListOfAfterSendCommands, deviceCommunication);
			if (commandsResult != WorkflowCommandsReturnCode.Success)
			{
				return new WorkflowResponse<TResponse>(commandsResult, null, status);
			}

			if (cancelRequested)
			{
				return new WorkflowResponse<TResponse>(WorkflowCommandsReturnCode.Canceled, null, null);
			}
		}
		finally
		{
			// Early returns have already captured status before this runs, so the trimming and the
			// fallback to the generator's Status affect only the final success return.
			currentCommands = null;
			cancelRequested = false;
			status = string.IsNullOrEmpty(status) ? generateDeviceCommands.Status?.Trim() : status.Trim();
		}

		// Outside the try, so an exception thrown here propagates to the caller.
		generateDeviceCommands.OnSuccess(response);

		return new WorkflowResponse<TResponse>(commandsResult, response, status);
	}


	private async Task<WorkflowCommandsReturnCode> SendCommands(Func<IDeviceCommunicationHandler, Task<WorkflowCommandsReturnCode>> cmdFunc, IDeviceCommunicationHandler deviceCommunication)
	{
		WorkflowCommandsReturnCode commandResult;
		try
		{
			commandResult = await cmdFunc(deviceCommunication);
		}
		catch (Exception ex) when (ex is ArgumentNullException || ex is IOException)
		{
			logger.Error(ex, "Lost communication");
			commandResult = WorkflowCommandsReturnCode.LossOfCommunication;
		}
		catch (Exception ex) when (ex is GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.ErrorMessageException || ex is GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.ErrorMessageException)
		{
			logger.Error(ex, "Received error message from commands");
			commandResult = WorkflowCommandsReturnCode.NotFound;
		}
		catch (Exception ex)
		{
			logger.Error(ex, "Couldn't send commands");
			commandResult = WorkflowCommandsReturnCode.Failure;
		}

		if (commandResult != WorkflowCommandsReturnCode.Success)
		{
			// Any non-success code, including Canceled, overwrites the shared status.
			status = "DeviceCommunicationFailed";
		}

		return commandResult;
	}
}
