using System;
using System.Linq;
using System.Threading.Tasks;

using ObroRio.OssAccess.Domain.Devices;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;

using ObroRio.OssAccess.Domain.Devices.Models;

namespace ObroRio.OssAccess.Components.Domain.Devices.Models;

/// <summary>
/// Represents the setting up of a component.
/// </summary>
/// <seealso cref="ObroRio.OssAccess.Domain.Devices.Models.CommunicationGenerateDeviceCommands&lt;ObroRio.OssAccess.Domain.Devices.Models.GenericResponse&lt;GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data.SetupState&gt;&gt;" />
public class SetComponent(
	Identifier identifier,
	int stampLength,
	int doorId,
	int siteId,
	string doorName,
	int? unlockTime,
	int? extendedTime,
	DateTime? dateTime,
	int[] doorGroups,
	int[] currentDoorGroups,
	SetupState? setupState) : CommunicationGenerateDeviceCommands<GenericResponse<SetupState>>
{
	/// <summary>
	/// The identifier
	/// </summary>
	private readonly Identifier identifier = identifier;
	/// <summary>
	/// The stamp length
	/// </summary>
	private readonly int stampLength = stampLength;
	/// <summary>
	/// The door identifier
	/// </summary>
	private readonly int doorId = doorId;
	/// <summary>
	/// The site identifier
	/// </summary>
	private readonly int siteId = siteId;
	/// <summary>
	/// The name of the door.
	/// </summary>
	private readonly string doorName = doorName;
	/// <summary>
	/// The unlock time
	/// </summary>
	private readonly int? unlockTime = unlockTime;
	/// <summary>
	/// The extended time
	/// </summary>
	private readonly int? extendedTime = extendedTime;
	/// <summary>
	/// The date time
	/// </summary>
	private readonly DateTime? dateTime = dateTime;
	/// <summary>
	/// The door groups
	/// </summary>
	private readonly int[] doorGroups = doorGroups;
	/// <summary>
	/// The current door groups
	/// </summary>
	private readonly int[] currentDoorGroups = currentDoorGroups;
	/// <summary>
	/// The setup state
	/// </summary>
	private readonly SetupState? setupState = setupState;
	/// <summary>
	/// The response
	/// </summary>
	private GenericResponse<SetupState> response;

	/// <summary>
	/// Builds the response object.
	/// </summary>
	/// <returns>An instance of the object is returned to be filled with the command's data.</returns>
	public override GenericResponse<SetupState> BuildResponseObject() => response;

	/// <summary>
	/// Gets the send steps to the component.
	/// </summary>
	/// <param name="deviceCommunication">The device communication.</param>
	/// <returns>Methods to be executed will be returned.</returns>
	public override async Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
	{
		// Without a known setup state the setup cannot choose between initialising and updating,
		// so it fails without touching the device.
		if (!setupState.HasValue)
		{
			return WorkflowCommandsReturnCode.ExitWithError;
		}

		try
		{
			// Only an uninitialised component gets the init command; an already set-up component
			// goes straight to the identity read and configuration writes.
			if (setupState == SetupState.Uninitialized)
			{
				// A null identifier fails both checks and ends in the error branch below.
				if (identifier?.IsLegic ?? false)
				{
					// The casts keep only the low bits, so a stamp length above 255 or door and
					// site ids above 65535 wrap silently.
					_ = await deviceCommunication.SendReceiveAsync<DeviceResponse>(new InitCommand
					{
						Stamp = identifier.Identity,
						StampLength = (byte)stampLength,
						DoorId = (ushort)doorId,
						SiteId = (ushort)siteId
					});
				}
				else if (identifier?.IsDesfire ?? false)
				{
					_ = await deviceCommunication.SendReceiveAsync<DeviceResponse>(new InitDesfireCommand
					{
						Aid = identifier.Identity,
						ApplicationKey = identifier.Key,
						DoorId = (ushort)doorId,
						SiteId = (ushort)siteId
					});
				}
				else
				{
					Status = "The provided identifier wasn't a valid Legic or Desire identifier.";
					return WorkflowCommandsReturnCode.ExitWithError;
				}
			}

			// The setup state is read back after any init, so the response reports the component's
			// state rather than the state passed in.
			ReadIdentificationResponse readIdentity = await deviceCommunication.SendReceiveAsync<ReadIdentificationResponse>(new ReadIdentificationCommand());
			response = new GenericResponse<SetupState>(readIdentity.SetupState);

			if (doorName is not null)
			{
				_ = await deviceCommunication.SendReceiveAsync<DeviceResponse>(new WriteDoorDescriptionCommand { Description = doorName });
			}

			if (dateTime.HasValue)
			{
				_ = await deviceCommunication.SendReceiveAsync<DeviceResponse>(
					new WriteTimeDateCommand { Time = dateTime.Value.ToLongTimeString(), Date = dateTime.Value.ToShortDateString() });
			}

			// Daylight saving is always switched on, whatever the other inputs are.
			_ = await deviceCommunication.SendReceiveAsync<DeviceResponse>(new WriteDaylightSavingStatusCommand { Status = true });

			// Both times are needed; if only one is given, neither is written.
			if (unlockTime is not null && extendedTime is not null)
			{
				_ = await deviceCommunication.SendReceiveAsync<DeviceResponse>(
					new WriteUnlockTimeCommand { DefaultSeconds = unlockTime.Value, ExtendedSeconds = extendedTime.Value });
			}

			if (doorGroups is not null)
			{
				// Example: wanted {1,2,3} and current {2,4} give intersect {2}, enable {1,3} and
				// disable {4}; groups present in both are left alone.
				int[] intersectGroups = doorGroups.Intersect(currentDoorGroups).ToArray();
				// currentDoorGroups must not be null whenever doorGroups is given, otherwise
				// Intersect throws.
				int[] toAddDoorGroups = doorGroups.Except(intersectGroups).ToArray();

				int[] toRemoveDoorGroups = currentDoorGroups.Except(intersectGroups).ToArray();

				// New groups are enabled before old ones are disabled, so a group that stays is
				// never dropped in between.
				foreach (int group in toAddDoorGroups)
				{
					_ = await deviceCommunication.SendReceiveAsync<DeviceResponse>(new EnableDoorGroupIdCommand { DoorGroupId = group });
				}

				foreach (int doorGroup in toRemoveDoorGroups)
				{
					_ = await deviceCommunication.SendReceiveAsync<DeviceResponse>(new DisableDoorGroupIdCommand { DoorGroupId = doorGroup });
				}
			}
		}
		catch (ErrorMessageException e)
		{
			Status = e.Message;
			return WorkflowCommandsReturnCode.ExitWithError;
		}

		return WorkflowCommandsReturnCode.Continue;
	}
}
