namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Read the configuration of the LED mode
  /// </summary>
  public class ReadLEDModeConfigCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadLEDModeConfigCommand()
    {
      // This command has no payload fields; only the command code is set.
      Command = (byte) DeviceCommandResponseCode.ReadOperationLEDMode;
    }
  }
}
