/*
 * Asks a Vision device for its free-pass time-zone data using a one-byte payload, which holds the
 * selector as a TimeZoneVisionSelector value.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command to retrieve TZM and ZZ
  /// </summary>
  public sealed class ReadFreePassZZVisionCommand : DeviceCommand
  {
    private const int _select = 0;

    public TimeZoneVisionSelector Select
    {
      get
      {
        // The raw byte is cast to the enum, so an undefined value comes back as it was stored.
        return (TimeZoneVisionSelector)this.Data[_select];
      }
      set
      {
        this.Data[_select] = (byte)value;
      }
    }

    public ReadFreePassZZVisionCommand()
      : base(new byte[1])
    {
      // This command uses the same command code as the FocusPro variant; only the payload layout
      // differs.
      this.Command = (byte)DeviceCommandResponseCode.ReadFreepassZZ;
    }
  }
}
