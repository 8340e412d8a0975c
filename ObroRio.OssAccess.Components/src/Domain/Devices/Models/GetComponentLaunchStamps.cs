using System.Collections.Generic;
using System.Threading.Tasks;

using ObroRio.OssAccess.Domain.Devices;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;

using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Domain.Models;

namespace ObroRio.OssAccess.Components.Domain.Devices.Models;

/// <summary>
/// Gets the component launch stamps.
/// </summary>
/// <seealso cref="ObroRio.OssAccess.Domain.Devices.Models.CommunicationGenerateDeviceCommands&lt;ObroRio.OssAccess.Domain.Devices.Models.GenericResponse&lt;System.Collections.Generic.IEnumerable&lt;ObroRio.OssAccess.Domain.Devices.Models.LegicLaunchData&gt;&gt;&gt;" />
public class GetComponentLaunchStamps : CommunicationGenerateDeviceCommands<GenericResponse<IEnumerable<LegicLaunchData>>>
{
	/// <summary>
	/// The response
	/// </summary>
	private GenericResponse<IEnumerable<LegicLaunchData>> response;

	/// <summary>
	/// Builds the response object.
	/// </summary>
	/// <returns>An instance of the object is returned to be filled with the command's data.</returns>
	public override GenericResponse<IEnumerable<LegicLaunchData>> BuildResponseObject()
	{
		// Stays null until SendListOfForSendCommands has read every stamp, so a caller gets null
		// if it asks before that or after a failed read.
		return response;
	}

	/// <summary>
	/// Gets the send steps to the component.
	/// </summary>
	/// <param name="deviceCommunication">The device communication.</param>
	/// <returns>Methods to be executed will be returned.</returns>
	public override async Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
	{
		try
		{
			// A device error on any index aborts the whole read, and response keeps its previous
			// value.
			IEnumerable<LegicLaunchData> stamps = await GetStampsAsyncInternalAsync(deviceCommunication);
			response = new GenericResponse<IEnumerable<LegicLaunchData>>(stamps);
		}
		catch (ErrorMessageException e)
		{
			Status = e.Message;
			return WorkflowCommandsReturnCode.ExitWithError;
		}

		return WorkflowCommandsReturnCode.Continue;
	}

	/// <summary>
	/// Gets the stamps asynchronous.
	/// </summary>
	/// <param name="deviceCommunication">The device communication.</param>
	/// <returns>A list of the launch stamps.</returns>
	private async Task<IEnumerable<LegicLaunchData>> GetStampsAsyncInternalAsync(IDeviceCommunicationHandler deviceCommunication)
	{
		List<LegicLaunchData> stamps = [];

		// One request per slot, indexed from zero up to NumberOfLegicLaunchData, so the list holds
		// exactly that many entries in slot order.
		for (byte i = 0; i < ApplicationInformation.NumberOfLegicLaunchData; ++i)
		{
			GetLaunchStampResponse response = await deviceCommunication.SendReceiveAsync<GetLaunchStampResponse>(new GetLaunchStampCommand { Index = i });
			stamps.Add(new LegicLaunchData(response.Zone, response.RecordType, response.StampLength, response.OssStamp));
		}

		return stamps;
	}
}
