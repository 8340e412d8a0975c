namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Erase of the init pattern
  /// </summary>
  public class EraseInitPatternCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public EraseInitPatternCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte) DeviceCommandResponseCode.EraseInitPattern;
    }
  }
}
