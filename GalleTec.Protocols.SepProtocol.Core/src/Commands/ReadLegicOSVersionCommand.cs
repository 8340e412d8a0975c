namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Reads the legic OS version
  /// </summary>
  public sealed class ReadLegicOSVersionCommand : DeviceCommand
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public ReadLegicOSVersionCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte)DeviceCommandResponseCode.ReadLegicOSVersion;
    }
  }
}
