/*
 * Turns stored component commands into an ordered execution list, splitting oversized payloads,
 * and wraps a send/receive call so a device error reply becomes a null result. Each command's
 * payload is checked against a fixed header-plus-block limit before being handed to the command
 * factory.
 */
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using System;
using System.Linq;
using System.Threading.Tasks;
using ObroRio.OssAccess.Domain.Devices.Entities.Job;
using ObroRio.OssAccess.Domain.Devices.Models;
using GalleTec.Protocols.SepProtocol.Peripheral;

namespace ObroRio.OssAccess.Domain.Devices;

public static class CommandsExtensions
{
	private const int UpdateFrameHeaderSize = 3;
	private const int MaxUpdateSize = 128;

	public static ICommandExecutionList ToCommandExecutionList(this ComponentCommands commands,
		ICommandFactory commandFactory)
	{
		var executionList = new CommandExecutionList();
		foreach (var componentCommand in commands)
		{
			var bytes = componentCommand.Data;
			// Payloads over 131 bytes (3 header plus 128 data) are split at most once. With 200
			// bytes, the first command carries bytes 0–130, and the second carries the 3 header
			// bytes plus bytes 131–199, 72 bytes in all.
			if (bytes.Length > UpdateFrameHeaderSize + MaxUpdateSize)
			{
				// send header with the first data block
				executionList.AddCommand(commandFactory.CreateCommand(componentCommand.Command, bytes, 0, UpdateFrameHeaderSize + MaxUpdateSize));

				// remove data, already saved in new array above
				bytes = bytes.Take(UpdateFrameHeaderSize).Concat(bytes.Skip(UpdateFrameHeaderSize + MaxUpdateSize)).ToArray();

				// change update size
				bytes[0] += MaxUpdateSize;
			}

			// Every command reaches this line, so a split payload's remainder is queued right
			// after its first block, keeping send order.
			executionList.AddCommand(commandFactory.CreateCommand(componentCommand.Command, bytes, 0, bytes.Length));
		}

		return executionList;
	}

	/// <summary>
	/// Only the Oss ErrorMessageException is caught and mapped to null. Any other exception
	/// propagates to the caller.
	/// </summary>
	public static async Task<TResponse> SendReceiveAndIgnoreErrorAsync<TResponse>(
		this IDeviceCommunicationHandler deviceCommunication, DeviceCommand command)
		where TResponse : DeviceResponse, new()
	{
		try
		{
			return await deviceCommunication.SendReceiveAsync<TResponse>(command);
		}
		catch (GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.ErrorMessageException)
		{
		}

		return null;
	}
}
