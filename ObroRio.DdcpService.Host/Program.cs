/*
 * Runs the DDCP service host in the console: Main opens it, prints version and endpoint, and
 * blocks until the Ctrl+C handler sets the event; the using block then disposes the host.
 */
using System;
using System.Threading;
using ObroRio.DdcpService.Common;
using ObroRio.DdcpService.Core;

namespace ObroRio.DdcpService.Host
{
    /// <summary>Opens the DDCP service at the address of the settings (App.config) until Ctrl+C.</summary>
    internal static class Program
    {
        private static void Main()
        {
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) =>
            {
                // Keeps Ctrl+C from ending the process, so disposal still runs.
                e.Cancel = true;
                stop.Set();
            };

            using (var host = new DdcpServiceHost())
            {
                host.Open();
                Console.WriteLine("DDCP service " + DdcpServiceInfo.ServiceVersion + " listening at " + DdcpServiceInfo.Endpoint.Uri + " (Ctrl+C stops it)");
                stop.Wait();
            }
        }
    }
}
