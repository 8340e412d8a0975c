namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Erases the TAL (TA, time profile list)
  /// </summary>
  public sealed class EraseTalCommand : DeviceCommand
  {

    /// <summary>
    /// Initializes a new instance of the <see cref="EraseTalCommand"/> class.
    /// </summary>
    public EraseTalCommand()
    {
      // This command has no payload fields; only the command code is set.
      this.Command = (byte)DeviceCommandResponseCode.EraseTal;
    }
  }
}
