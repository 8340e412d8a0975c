namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Deactivates the current PZ-Code free status, if active
  /// </summary>
  public sealed class FreePassOffCommand : DeviceCommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FreePassOffCommand"/> class.
    /// </summary>
    public FreePassOffCommand()
      : base(new byte[1])
    {
      // The single payload byte holds the mode. Its zero default means Off.
      this.Command = (byte)DeviceCommandResponseCode.FreepassOff;
    }

    /// <summary>
    /// Gets or sets the free pass off mode.
    /// </summary>
    /// <value>The mode.</value>
    public FreePassOffMode Mode
    {
      get
      {
        // Bytes outside the enum range cast through unchanged rather than failing.
        return (FreePassOffMode) this.Data[0];
      }
      set
      {
        this.Data[0] = (byte) value;
      }
    }

    /// <summary>
    /// Specifies ways to stop the PZ-Code free.
    /// </summary>
    public enum FreePassOffMode
    {
      /// <summary>
      /// Stop Touchless-Free-Pass.
      /// </summary>
      Off = 0,
      /// <summary>
      /// Stop only the current active Touchless-Free-Pass slot.
      /// </summary>
      Continue = 1
    }
  }
}
