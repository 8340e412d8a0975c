using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Disables a door group
  /// </summary>
  public sealed class DisableDoorGroupCommand : DeviceCommand
  {

    /// <summary>
    /// Default constructor
    /// </summary>
    public DisableDoorGroupCommand()
      : base(DeviceCommandResponseCode.DisableDoorGroup, new byte[2])
    {      
    }

    /// <summary>
    /// Door group
    /// </summary>
    public ushort DoorGroup
    {
      // Data holds only the 2-byte door group, little-endian, at index 0.
      get
      {
        return EndianBitConverter.Little.ToUInt16(Data, 0);
      }
      set
      {
        EndianBitConverter.Little.CopyBytes(value, Data, 0);
      }
    }
  }
}
