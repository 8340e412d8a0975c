namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Reads the door group list
  /// </summary>
  public sealed class ReadDoorGroupListCommand : DeviceCommand
  {
    private const int _blockIndex = 0;

    /// <summary>
    /// Block index
    /// </summary>
    public byte Block
    {
      // The single payload byte selects which block of the list is requested.
      get { return Data[_blockIndex]; }
      set { Data[_blockIndex] = value; }
    }

    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadDoorGroupListCommand()
      : base(new byte[1])
    {
      Command = (byte)DeviceCommandResponseCode.ReadDoorGroupList;
    }
  }
}
