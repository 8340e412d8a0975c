/*
 * Record-based event data for a newly added serial device: port, identifier and optional type,
 * null when omitted.
 */
namespace GalleTec.Platforms.Abstractions.Events
{
    public record SerialDeviceAddedEventArgs(string Port, string Id, string? type = null)
    {

    }
}
