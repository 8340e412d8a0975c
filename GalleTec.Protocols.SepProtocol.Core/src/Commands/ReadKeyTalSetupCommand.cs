namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command to read key and TAL configuration
  /// </summary>
  public class ReadKeyTalSetupCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadKeyTalSetupCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte) DeviceCommandResponseCode.ReadKeyTalSetup;
    }
  }
}
