namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Request to end of bauzeit
  /// </summary>
  public sealed class EndBauzeitCommand : DeviceCommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EndBauzeitCommand"/> class.
    /// </summary>
    public EndBauzeitCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte)DeviceCommandResponseCode.EndBauzeit;
    }
  }
}
