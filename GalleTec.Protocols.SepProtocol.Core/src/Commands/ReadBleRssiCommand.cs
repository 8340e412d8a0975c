/*
 * Requests BLE RSSI readings and carries a 150-byte payload that starts as all zeros.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  public class ReadBleRssiCommand : DeviceCommand
  {
    public ReadBleRssiCommand()
      :base( new byte[150] )
    {
      this.Command = (byte)DeviceCommandResponseCode.ReadBleRssi;
    }
  }
}
