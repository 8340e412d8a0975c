namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Command class to get startvalues
  /// </summary>
  /// <remarks>
  /// This command has no test, because there is no documentation. Just there is an third byte for Index...
  /// </remarks>
  public class GetLaunchStampCommand : DeviceCommand
  {

    /// <summary>
    /// Initializes a new instance of the <see cref="GetLaunchStampCommand"/> class.
    /// </summary>
    public GetLaunchStampCommand()
      : base(new byte[1])
    {
      // The one payload byte is the index that follows the command byte.
      this.Command = (byte)DeviceCommandResponseCode.GetLaunchStamp;
    }

    /// <summary>
    /// Gets / sets the index for the third byte
    /// </summary>
    /// <value>Index</value>
    public byte Index
    {
      // Index is stored in the only payload byte.
      get { return Data[0]; }
      set { Data[0] = value; }
    }
  }
}
