namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Reads the job number
  /// </summary>
  public sealed class ReadJobNumberCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadJobNumberCommand()
    {
      // This command has no payload fields; only the command code is set.
      this.Command = (byte)DeviceCommandResponseCode.ReadJobNumber;
    }
  }
}
