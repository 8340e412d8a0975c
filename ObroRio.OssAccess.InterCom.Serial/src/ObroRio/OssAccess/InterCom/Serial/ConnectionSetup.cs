/*
 * Opens a connection to a peripheral from JSON settings, either on one named port or by scanning
 * the system's serial port names. ConnectAsync picks the path. A scan calls
 * TryConnectPeripheralAsync for each port, logs and skips failures, and throws an IOException
 * listing the ports if none connects. Each attempt builds a serial service and a handler through
 * the injected factory, starts it and waits up to four seconds for Connected.
 */
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Localization.Strings;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace ObroRio.OssAccess.InterCom.Serial
{
	internal class ConnectionSetup : IPeripheralConnectionSetup
	{
		private readonly ILogger<ConnectionSetup> logger;
		private readonly IStringLocalizer<CommonStrings> localizer;
		private readonly Func<InterComServiceBase, IPeripheralConnectionManager, IPeripheralConnectionHandler> peripheralHandlerFactory;

		public ConnectionSetup(
			ILogger<ConnectionSetup> logger,
			IStringLocalizer<CommonStrings> localizer,
			Func<IInterComService, IPeripheralConnectionManager, IPeripheralConnectionHandler> peripheralHanderFactory)
		{
			this.logger = logger;
			this.localizer = localizer;
			this.peripheralHandlerFactory = peripheralHanderFactory;
		}

		public async Task<IPeripheralConnectionHandler> ConnectAsync(string connectionSettings)
		{
			// Deserialize returns null for the JSON literal null; that case and settings with
			// scanning off and no port both reach the ArgumentException.
			ConnectionSettings settings = JsonSerializer.Deserialize<ConnectionSettings>(connectionSettings);
			if (settings != null)
			{
				if (settings.PortScan)
				{
					return await FindPeripheralAsync(settings);
				}
				else if (settings.Port != null)
				{
					return await TryConnectPeripheralAsync(settings.Port);
				}
			}
			throw new ArgumentException("Not enough parameter specified");
		}

		private async Task<IPeripheralConnectionHandler> FindPeripheralAsync(ConnectionSettings settings)
		{
			IList<string> allPorts = SerialPort.GetPortNames();
			string[] preferredPorts = { string.Empty };
			if (settings.Port != null)
			{
				preferredPorts = new string[] { settings.Port };
			}
			// The preferred port goes first and is removed from the system list so it is not tried
			// twice; preferred COM3 with system ports COM1, COM3 gives COM3, COM1.
			allPorts = preferredPorts.Concat(allPorts.Except(preferredPorts)).ToList();
			foreach (string port in allPorts)
			{
				try
				{
					return await TryConnectPeripheralAsync(port);
				}
				catch (Exception e)
				{
					// A failure on one port is logged and the loop moves on to the next port
					// instead of ending the scan.
					logger.LogError(e, e.Message);
				}
			}
			throw new IOException($"{localizer["SerialPortNotFoundInList"]} {string.Join(", ", allPorts)}");
		}

		private async Task<IPeripheralConnectionHandler> TryConnectPeripheralAsync(string comPort)
		{
			bool success = false;
			InterComSerialService netCom = new InterComSerialService(comPort);
			IPeripheralConnectionHandler handler = peripheralHandlerFactory.Invoke(netCom, new PeripheralConnectionManager(netCom));
			try
			{
				TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
				handler.Connected += (s, e) => { tcs.TrySetResult(true); };
				handler.Start();
				// Races the Connected signal against a four-second timeout; WhenAny neither throws
				// nor cancels the slower task.
				await Task.WhenAny(tcs.Task, Task.Delay(TimeSpan.FromSeconds(4)));
				success = tcs.Task.IsCompleted;
				if (!success)
				{
					throw new IOException($"{comPort} {localizer["NoValidSerialPort"]}");
				}
			}
			finally
			{
				// On timeout, or if the factory's handler throws from Start, the handler is
				// disposed before the exception propagates, so callers only receive a handler that
				// raised Connected.
				if (!success)
				{
					handler.Dispose();
					handler = null!;
				}
			}
			return handler;
		}
	}
}
