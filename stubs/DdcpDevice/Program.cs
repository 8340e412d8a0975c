// Device stand-in: runs one simulated DDCP device on 127.0.0.1 until Ctrl+C.
using System;
using System.Net;
using System.Threading;
using GalleTec.Protocols.Ddcp;

namespace DdcpDevice
{
    internal static class Program
    {
        /// <summary>Arguments: [port] [DDCP address] [serial number] [software version].</summary>
        private static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : DdcpServer.DefaultPort;
            var address = DdcpAddress.Parse(args.Length > 1 ? args[1] : "02-00-00-00-00-01");
            var serialNumber = args.Length > 2 ? args[2] : "66000001";
            var softwareVersion = args.Length > 3 ? args[3] : "1.0.0";

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (var device = new SimulatedDevice(new IPEndPoint(IPAddress.Loopback, port), address, serialNumber, softwareVersion))
            {
                device.RequestHandled += (s, e) => Console.WriteLine(
                    e.Datagram.Header.Type + " answered; IP " + device.IpAddress + ", mask " + device.NetworkMask + ", gateway " + device.Gateway + ", DHCP " + device.DhcpEnabled);
                device.Start();
                Console.WriteLine("DDCP device " + address + " (serial " + serialNumber + ") on " + device.LocalEndPoint + " (Ctrl+C stops it)");
                stop.Wait();
            }
        }
    }
}
