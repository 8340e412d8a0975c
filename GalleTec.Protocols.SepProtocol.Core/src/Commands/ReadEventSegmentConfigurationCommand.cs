namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command to read event segment configuration
  /// </summary>
  public sealed class ReadEventSegmentConfigurationCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadEventSegmentConfigurationCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte)DeviceCommandResponseCode.ReadEventSegmentConfiguration;
    }
  }
}
