using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command to erase a lock authorization list
  /// </summary>
  public sealed class EraseAuthListCommand : DeviceCommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EraseAuthListCommand"/> class.
    /// </summary>
    public EraseAuthListCommand()
    {
      // This command has no payload fields; only the command code is set to erase the list.
      Command = (byte) DeviceCommandResponseCode.EraseAuthList;
    }    
  }
}
