namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Reads the fatal history
  /// </summary>
  public sealed class ReadFatalHistoryCommand : DeviceCommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ReadFatalHistoryCommand"/> class.
    /// </summary>
    public ReadFatalHistoryCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte)DeviceCommandResponseCode.ReadFatalHistory;
    }
  }
}
