namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// End of transmission and switch back to normal data mode command
  /// </summary>
  public sealed class EotCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public EotCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte)DeviceCommandResponseCode.Eot;
    }
  }
}
