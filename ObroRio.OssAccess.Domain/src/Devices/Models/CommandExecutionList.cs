/*
 * Holds commands wrapped in per-type executors that send each command and pass its reply to a
 * response collector. AddCommand picks the executor by the command's runtime type, and enumeration
 * yields executors in insertion order. Device error replies are stored and swallowed, while
 * peripheral error replies are stored and then rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

namespace ObroRio.OssAccess.Domain.Devices.Models;

public class CommandExecutionList : ICommandExecutionList
{
	private readonly List<ICommandExecution> executions = new List<ICommandExecution>();

	public int Count => executions.Count;

	public void AddCommand(IDeviceCommand command)
	{
		// A DeviceCommand is matched before PeripheralCommandBase. Any other command type is
		// rejected with ArgumentOutOfRangeException.
		if (command is DeviceCommand deviceCommand)
		{
			executions.Add(new DeviceCommandExecution(deviceCommand));
		}
		else if (command is PeripheralCommandBase peripheralCommand)
		{
			executions.Add(new PeripheralCommandExecution(peripheralCommand));
		}
		else
		{
			throw new ArgumentOutOfRangeException("command");
		}
	}

	public IEnumerator<ICommandExecution> GetEnumerator()
	{
		return executions.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	private class DeviceCommandExecution : ICommandExecution
	{
		private readonly DeviceCommand command;

		public DeviceCommandExecution(DeviceCommand command)
		{
			this.command = command;
		}

		public async Task ExecuteAsync(IDeviceCommunicator communicator, IResponse responseHandler)
		{
			DeviceResponse response;
			try
			{
				// On an Oss error reply, the response carried by the exception is used instead.
				// The error is not rethrown, so the list keeps running.
				response = await communicator.SendReceiveAsync<DeviceResponse>(command);
			}
			catch (GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.ErrorMessageException e)
			{
				response = e.Response;
			}

			responseHandler.Add(response);
		}
	}

	private class PeripheralCommandExecution : ICommandExecution
	{
		private readonly PeripheralCommandBase command;

		public PeripheralCommandExecution(PeripheralCommandBase command)
		{
			this.command = command;
		}

		public async Task ExecuteAsync(IDeviceCommunicator communicator, IResponse responseHandler)
		{
			// Starts as null so the finally block can tell whether any reply arrived.
			PeripheralResponseBase response = null;
			try
			{
				response = await communicator.SendReceiveAsync<EmptyPeripheralResponseBase>(command);
			}
			catch (GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.ErrorMessageException e)
			{
				response = e.Response;
				// The error response is recorded in finally before the exception leaves, letting
				// callers see the device's reply and still stop on the error.
				throw;
			}
			finally
			{
				// For exceptions other than the peripheral error type, the response stays null and
				// nothing is added.
				if (response != null)
				{
					responseHandler.Add(response);
				}
			}
		}
	}
}
