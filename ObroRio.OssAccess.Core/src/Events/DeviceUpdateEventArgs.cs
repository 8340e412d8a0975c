/*
 * Carries whether an update is available and which UpdateTypes kind it is.
 */
namespace ObroRio.OssAccess.Core.Events;

public record DeviceUpdateEventArgs(bool Available, UpdateTypes UpdateType);
