using GalleTec.Utility.Core.Converter;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Enables a door group
  /// </summary>
  public sealed class EnableDoorGroupCommand : DeviceCommand
  {

    /// <summary>
    /// Default constructor
    /// </summary>
    public EnableDoorGroupCommand()
      : base(DeviceCommandResponseCode.EnableDoorGroup, new byte[3])
    {      
    }

    /// <summary>
    /// Door group
    /// </summary>
    public ushort DoorGroup
    {
      get
      {
        // Payload is 3 bytes: door group in bytes 0–1 little-endian, then category in byte 2.
        return EndianBitConverter.Little.ToUInt16(Data, 0);
      }
      set
      {
        EndianBitConverter.Little.CopyBytes(value, Data, 0);
      }
    }

    /// <summary>
    /// Category of the door group
    /// </summary>
    public DoorGroupCategory Category
    {
      get
      {
        // Category is a single byte, so enum values must fit in 0–255.
        return (DoorGroupCategory)Data[2];
      }
      set
      {
        Data[2] = (byte)value;
      }
    }
  }
}
