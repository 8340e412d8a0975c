namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Open-door command
  /// </summary>
  public sealed class OpenDoorCommand : DeviceCommand
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public OpenDoorCommand()
      : base(new byte[0])
    {
      // The payload is explicitly empty.
      Command = (byte)DeviceCommandResponseCode.OpenDoor;
    }
  }
}
