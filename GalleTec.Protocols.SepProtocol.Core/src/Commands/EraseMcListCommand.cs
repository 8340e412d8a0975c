using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Erases the medium code list
  /// </summary>
  public sealed class EraseMcListCommand : DeviceCommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EraseMcListCommand"/> class.
    /// </summary>
    public EraseMcListCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte) DeviceCommandResponseCode.EraseMcList;
    }
  }
}
