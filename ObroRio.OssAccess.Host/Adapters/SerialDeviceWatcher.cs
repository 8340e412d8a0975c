using ObroRio.OssAccess.Core.Events;
using Prism.Events;

namespace ObroRio.OssAccess.Host.Adapters;

/// <summary>
/// The serial device watch of the platform, which announces the peripheral's port to the program:
/// it watches the port the setting Peripheral:Port names and reports it added once it is there and
/// removed once it is gone (the port's path is its device id). No setting, no watch.
/// </summary>
public class SerialDeviceWatcher(IConfiguration configuration, IEventAggregator eventAggregator, ILogger<SerialDeviceWatcher> logger) : BackgroundService
{
    private static readonly TimeSpan Interval = TimeSpan.FromSeconds(1);

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var port = configuration["Peripheral:Port"];
        if (string.IsNullOrEmpty(port))
            return;

        var present = false;
        while (!stoppingToken.IsCancellationRequested)
        {
            if (File.Exists(port) != present)
            {
                present = !present;
                logger.LogInformation("Serial device {Port} {Change}", port, present ? "added" : "removed");
                if (present)
                {
                    eventAggregator.GetEvent<SerialDeviceDetectedEvent>().Publish(port);
                    eventAggregator.GetEvent<SerialDeviceAddedEvent>().Publish(new SerialDeviceAddedEventArgs(port, port));
                }
                else
                {
                    eventAggregator.GetEvent<SerialDeviceRemovedEvent>().Publish(port);
                }
            }

            await Task.Delay(Interval, stoppingToken).ContinueWith(_ => { });
        }
    }
}
