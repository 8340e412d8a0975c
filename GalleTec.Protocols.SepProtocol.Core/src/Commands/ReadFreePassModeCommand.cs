using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Gets the Touchless-Free-Pass mode
  /// </summary>
  public sealed class ReadFreePassModeCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadFreePassModeCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte) DeviceCommandResponseCode.ReadFreePassMode;
    }
  }
}
