/*
 * Connects to a peripheral over a serial port named in JSON settings, or scans every available
 * port until one answers. Each attempt builds a serial InterCom service and a handler around it,
 * then waits for the handler's Connected event. A handler that fails to connect in time is
 * disposed; one that connects is returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;

namespace GalleTec.Peripheries.Connector.Serial;

internal class PeripheralConnectionSetup : IPeripheralConnectionSetup
{
    /// <summary>
    /// The constructor takes a factory for IInterComService, which Func's contravariance lets this
    /// field store.
    /// </summary>
    private readonly Func<InterComServiceBase, IPeripheralConnectionManager, IPeripheralConnectionHandler> peripheralHandlerFactory;

    private readonly ILogger<PeripheralConnectionSetup> logger;

    public PeripheralConnectionSetup(ILogger<PeripheralConnectionSetup> logger, Func<IInterComService, IPeripheralConnectionManager, IPeripheralConnectionHandler> peripheralHandlerFactory)
    {
        this.logger = logger;
        this.peripheralHandlerFactory = peripheralHandlerFactory;
    }

    public async Task<IPeripheralConnectionHandler> ConnectAsync(string connectionSettings)
    {
        // A JSON literal null yields null and reaches the exception below. PortScan takes
        // precedence over Port.
        var settings = JsonSerializer.Deserialize<ConnectionSettings>(connectionSettings);
        if (settings != null)
        {
            if (settings.PortScan)
            {
                return await this.FindPeripheralAsync(settings);
            }

            if (settings.Port != null)
            {
                return await this.TryConnectPeripheralAsync(settings.Port);
            }
        }

        throw new ArgumentException("Not enough parameter specified");
    }

    private async Task<IPeripheralConnectionHandler> FindPeripheralAsync(ConnectionSettings settings)
    {
        IList<string> allPorts = SerialPort.GetPortNames();
        var preferredPorts = new[]
        {
            string.Empty,
        };
        if (settings.Port != null)
        {
            preferredPorts = new[]
            {
                settings.Port,
            };
        }

        // The preferred port goes first, and Except drops it from the rest. With Port "COM3" and
        // ports COM1, COM3 the order is COM3, COM1.
        allPorts = preferredPorts.Concat(allPorts.Except(preferredPorts)).ToList();
        foreach (string port in allPorts)
        {
            try
            {
                // The first port that connects is returned; a failure is logged and the next port
                // is tried.
                return await this.TryConnectPeripheralAsync(port);
            }
            catch (Exception e)
            {
                this.logger.LogError(e, e.Message);
            }
        }

        // Reached only when every listed port failed.
        throw new IOException("Serial port not found in list " + string.Join(", ", allPorts));
    }

    private async Task<IPeripheralConnectionHandler> TryConnectPeripheralAsync(string comPort)
    {
        var success = false;
        var service = new InterComSerialService(comPort);
        var handler = this.peripheralHandlerFactory(service, new PeripheralConnectionManager(service));
        try
        {
            var tcs = new TaskCompletionSource<bool>();
            // Subscribed before Start so that an early Connected event is not missed.
            handler.Connected += (s, e) => tcs.TrySetResult(true);
            handler.Start();
            // Waits at most four seconds; the delay task is not cancelled on success.
            await Task.WhenAny(tcs.Task, Task.Delay(TimeSpan.FromSeconds(4)));
            success = tcs.Task.IsCompleted;
            if (!success)
            {
                throw new IOException("Serial port not found in list " + comPort);
            }
        }
        finally
        {
            // Runs on timeout and on any exception from Start, so no failed handler leaks. On
            // success the caller owns the handler.
            if (!success)
            {
                handler.Dispose();
                handler = null;
            }
        }

        return handler;
    }
}
