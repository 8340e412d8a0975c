using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command to read counters.
  /// </summary>
  public sealed class ReadCountersCommand : DeviceCommand
  {
    private const int _modeIndex = 0;

    /// <summary>
    /// Gets or sets the mode.
    /// </summary>
    /// <value>The mode.</value>
    public ReadCountersMode Mode
    {
      get
      {
        // Mode occupies the only payload byte. Bytes outside the enum range cast through
        // unchanged.
        return (ReadCountersMode)Data[_modeIndex];
      }
      set
      {
        Data[_modeIndex] = (byte)value;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReadCountersCommand"/> class.
    /// </summary>
    public ReadCountersCommand()
      : base(new byte[1])
    {
      this.Command = (byte)DeviceCommandResponseCode.ReadCounters;
    }
  }
}
