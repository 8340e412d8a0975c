namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Class for retrieving bootloader / serialnumber info
  /// </summary>
  public class ReadBootloaderInfoCommand : DeviceCommand
  {
    public ReadBootloaderInfoCommand()
    {
      // This command has no payload fields; only the command code is set.
      base.Command = (byte)DeviceCommandResponseCode.ReadBootloaderInfo;
    }
  }
}
