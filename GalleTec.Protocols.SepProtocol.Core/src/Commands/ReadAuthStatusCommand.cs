using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command to get the status of a authorization list entry
  /// </summary>
  public sealed class ReadAuthStatusCommand : ReadMediumCodeStatusCommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ReadAuthStatusCommand"/> class.
    /// </summary>
    public ReadAuthStatusCommand()
    {
      // The payload layout is inherited, and only the command code differs.
      Command = (byte)DeviceCommandResponseCode.ReadAuthStatus;
    }
  }
}
