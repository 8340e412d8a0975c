/*
 * A Prism event for launch results, carrying a status text, one completion stamp and an array of
 * launch data.
 */
using Prism.Events;
using ObroRio.OssAccess.Domain.Devices.Models;

namespace ObroRio.OssAccess.Core.Events
{
    public class LegicLaunchEvent : PubSubEvent<LegicLaunchEventArgs>
    {
    }

    public record LegicLaunchEventArgs(string Status, LegicLaunchCompletion Stamp, LegicLaunchData[] Stamps);
}
