namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command to read the date and time
  /// </summary>
  public sealed class ReadDateTimeCommand : DeviceCommand
  {

    /// <summary>
    /// Initializes a new instance of the <see cref="ReadDateTimeCommand"/> class.
    /// </summary>
    public ReadDateTimeCommand()
    {
      this.Command = (byte)DeviceCommandResponseCode.ReadDateTime;
    }
  }
}
