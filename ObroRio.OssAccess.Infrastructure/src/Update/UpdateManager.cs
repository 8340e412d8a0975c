using ObroRio.OssAccess.Domain.Devices;
using ObroRio.Common.Persistence.Storage;
using ObroRio.OssAccess.Domain.Devices.Entities.Job;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Infrastructure.DataAccess.Base;

namespace ObroRio.OssAccess.Infrastructure.Update;

/// <summary>
/// The update manager for communication with the device.
/// </summary>
/// <typeparam name="TGenerateCommands">The command generator.</typeparam>
public class UpdateManager<TGenerateCommands>
	where TGenerateCommands : IGenerateDeviceCommands
{
	private readonly IFileTransformation fileTransformation;
	private readonly IDeviceCommunicationHandler deviceCommunication;
	private readonly IStorageAdapter fileStorage;
	private Queue<UpdateItem>? remainingUpdates;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="UpdateManager{TGenerateCommands}"/> class.
	/// </summary>
	/// <param name="deviceCommunication">The device communication handler.</param>
	/// <param name="fileTransformation">The file Transformation.</param>
	/// <param name="fileStorage">The file storage adapter.</param>
	public UpdateManager(IDeviceCommunicationHandler deviceCommunication, IFileTransformation fileTransformation, IStorageAdapter fileStorage)
	{
		this.deviceCommunication = deviceCommunication;
		this.fileStorage = fileStorage;
		this.fileTransformation = fileTransformation;
	}
	
	/// <summary>
	/// Event sent with the update progress in percents.
	/// </summary>
	public event EventHandler<double>? UpdateProgress;
	
	/// <summary>
	/// Starts the update process on the device.
	/// </summary>
	/// <param name="updates">The updates to be processed.</param>
	/// <returns>A value indicating whether the update succeeded.</returns>
	public async Task<bool> UpdateDeviceAsync(List<UpdateItem> updates)
	{
		if (updates.Count > 0)
		{
			// Each call replaces the queue, so a new call drops whatever an earlier call left
			// unprocessed.
			remainingUpdates = new Queue<UpdateItem>(updates);
			return await DoUpdate();
		}
		
		return false;
	}
	
	private async Task<bool> DoUpdate()
	{
		if (remainingUpdates is null)
		{
			return false;
		}
		
		CommunicationWorkFlow workflow = new();
		int updateCount = remainingUpdates.Count;
		workflow.WorkflowProgress += (sender, progress) =>
		{
			// Scales one job's progress into its slot of the whole run. Count is read after
			// Dequeue, hence the +1. With 4 items and the second at 50: 50/4 + (4-3)*25 = 37.5.
			// 100/updateCount is integer division, so 3 items give slots of 33.
			UpdateProgress?.Invoke(sender, progress / updateCount + (updateCount - (remainingUpdates.Count + 1)) * (100 / updateCount));
		};
		if (remainingUpdates.Count == 0)
		{
			return false;
		}
		
		// Stops at the first failed job or ContinueWith; items after it are left in the queue and
		// never run.
		while (remainingUpdates.Count > 0)
		{
			UpdateItem update = remainingUpdates.Dequeue();
			DoComponentJob? job = await PrepareUpdate(update.File.Filename);
			// An item with no file name or a job file that can't be decrypted and read fails the
			// run like a failed job: nothing of it went to the device.
			if (job != null)
			{
				WorkflowResponse<DoComponentJobResponse> reply = await this.ExecuteWorkflow(job, workflow);
				if (reply.ReturnCode != WorkflowCommandsReturnCode.Success)
				{
					return false;
				}
				
				if (update.ContinueWith is not null)
				{
					if (!await update.ContinueWith())
					{
						return false;
					}
				}
			}
			else
			{
				return false;
			}
		}
		
		return true;
	}

	private async Task<WorkflowResponse<DoComponentJobResponse>> ExecuteWorkflow(DoComponentJob workFlowObj, CommunicationWorkFlow workFlow)
	{
		// TGenerateCommands needs a public constructor taking the DoComponentJob and must derive
		// from CommunicationGenerateDeviceCommands<DoComponentJobResponse>; otherwise this throws.
		if (Activator.CreateInstance(typeof(TGenerateCommands), workFlowObj) is not CommunicationGenerateDeviceCommands<DoComponentJobResponse> generateDeviceCommands)
		{
			throw new NullReferenceException($"Type {typeof(TGenerateCommands)} could not be instantiated.");
		}
		
		return await workFlow.StartAsync(generateDeviceCommands, deviceCommunication);
	}
	
	private async Task<DoComponentJob?> PrepareUpdate(string? updateFilePath)
	{
		if (updateFilePath is null)
		{
			return null;
		}

		DoComponentJob? job;
		// The stream is disposed before the job is returned, so the parsed object must not depend
		// on it.
		await using (Stream dataStream = fileStorage.OpenFile(updateFilePath, FileMode.Open, FileAccess.Read))
		{
			job = fileTransformation.XmlToObject<DoComponentJob>(dataStream);
		}
		
		return job;
	}
}
