// Device stand-in: runs the serial peripheral of OssAccess (a reader with a startup medium on it and
// one lock component behind it) on the given serial port, one end of a socat pseudo-terminal pair,
// until Ctrl+C. OssAccess opens the other end through its port setting.
namespace OssPeripheral;

internal static class Program
{
    /// <summary>Argument: the serial port (the pty path) the peripheral opens.</summary>
    private static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: OssPeripheral <serial port>");
            return 1;
        }

        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) =>
        {
            e.Cancel = true;
            stop.Set();
        };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();

        using (var peripheral = new Peripheral(args[0]) { Log = Console.Out })
        {
            peripheral.Start();
            var component = peripheral.Component;
            Console.WriteLine($"Peripheral {peripheral.SerialNumber} (InterCom {peripheral.Address}) on {args[0]}; " +
                              $"medium {string.Join(",", peripheral.Medium.Stamps)} UID {peripheral.Medium.Uid}; " +
                              $"component {component.SerialNumber} (InterCom {component.LocalAddress}), door {component.DoorId} \"{component.DoorName}\" (Ctrl+C stops it)");
            stop.Wait();
        }
        return 0;
    }
}
