using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Gets the Touchless-Free-Pass status
  /// </summary>
  public sealed class ReadFreePassStatCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadFreePassStatCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte) DeviceCommandResponseCode.ReadFreePassStat;
    }
  }
}
