using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Read device build information
  /// </summary>
  public sealed class ReadBuildInfoCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadBuildInfoCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte)DeviceCommandResponseCode.ReadBuildInfo;
    }
  }
}
