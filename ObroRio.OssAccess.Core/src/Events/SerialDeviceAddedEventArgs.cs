/*
 * Event payload naming a newly added serial device by its Port and Id strings.
 */
namespace ObroRio.OssAccess.Core.Events;

public record SerialDeviceAddedEventArgs(string Port, string Id);
