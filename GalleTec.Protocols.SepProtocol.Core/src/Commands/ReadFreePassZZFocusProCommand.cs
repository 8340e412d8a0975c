/*
 * Asks a FocusPro device for its free-pass time-zone data using a 2-byte payload: the sub-command
 * at byte 0 and the selector at byte 1.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command to retrieve TZM and ZZ of FocusPro
  /// </summary>
  public sealed class ReadFreePassZZFocusProCommand : DeviceCommand
  {
    private const int _subCommand = 0;
    private const int _select = 1;

    /// <summary>
    /// The property can only be set, so its value can be read back only through Data.
    /// </summary>
    public byte SubCommand
    {
      set
      {
        this.Data[_subCommand] = value;
      }
    }

    public byte Select
    {
      set
      {
        this.Data[_select] = value;
      }
    }

    public ReadFreePassZZFocusProCommand()
      : base(new byte[2])
    {
      // This command shares the ReadFreepassZZ code with the Vision variant, but it sends two
      // bytes instead of one.
      this.Command = (byte)DeviceCommandResponseCode.ReadFreepassZZ;
    }
  }
}
