namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command to erase the holiday list
  /// </summary>
  public sealed class EraseHolidayListCommand : DeviceCommand
  {

    /// <summary>
    /// Initializes a new instance of the <see cref="EraseHolidayListCommand"/> class.
    /// </summary>
    public EraseHolidayListCommand()
    {
      // This command has no payload fields; only the command code is set.
      this.Command = (byte)DeviceCommandResponseCode.EraseHolidayList;
    }
  }
}
