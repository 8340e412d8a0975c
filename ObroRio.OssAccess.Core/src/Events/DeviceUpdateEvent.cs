/*
 * Prism pub-sub event that delivers a DeviceUpdateEventArgs payload to its subscribers.
 */
using Prism.Events;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;

namespace ObroRio.OssAccess.Core.Events;

public class DeviceUpdateEvent : PubSubEvent<DeviceUpdateEventArgs>
{
}
