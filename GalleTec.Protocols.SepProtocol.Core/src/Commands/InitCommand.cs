/*
 * Builds the Init command over a fixed 9-byte payload. Each property reads or writes its own fixed
 * slice of Data, using little-endian order for the multi-byte fields.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Initializes the device
  /// </summary>
  public sealed class InitCommand : DeviceCommand
  {
    #region Private members

    /// <summary>
    /// The lock code takes bytes 0–1 and the facility code bytes 2–3. The system code sits at byte
    /// 4, the medium code size at bytes 5–7, and the model at byte 8, which makes 9 bytes in all.
    /// </summary>
    private const int _lockCodeIndex = 0;
    private const int _facilityCodeIndex = 2;
    private const int _sysCodeIndex = 4;
    private const int _mediumCodeSizeIndex = 5;
    private const int _modelIndex = 8;

    #endregion

    #region DeviceCommand members

    /// <summary>
    /// Lockcode
    /// </summary>
    public ushort LockCode
    {
      // The lock code is read as a 16-bit little-endian value from the first two bytes.
      get { return EndianBitConverter.Little.ToUInt16(Data, _lockCodeIndex); }
      set { EndianBitConverter.Little.CopyBytes(value, Data, _lockCodeIndex); }
    }

    /// <summary>
    /// Facilitycode
    /// </summary>
    public ushort FacilityCode
    {
      get { return EndianBitConverter.Little.ToUInt16(Data, _facilityCodeIndex); }
      set { EndianBitConverter.Little.CopyBytes(value, Data, _facilityCodeIndex); }
    }

    /// <summary>
    /// Syscode
    /// </summary>
    public byte SysCode
    {
      get { return Data[_sysCodeIndex]; }
      set { Data[_sysCodeIndex] = value; }
    }

    /// <summary>
    /// Medium code size in bits
    /// </summary>
    public uint MediumCodeSize
    {
      // The medium code size spans only three bytes, so values up to 16,777,215 fit. Byte 8 is the
      // model, not part of this field.
      get { return EndianBitConverter.Little.ToUInt32(Data, _mediumCodeSizeIndex, 3); }
      set { EndianBitConverter.Little.CopyBytes(value, 3, Data, _mediumCodeSizeIndex); }
    }

    /// <summary>
    /// Device type
    /// </summary>
    public ModelType Model
    {
      // The model byte is cast straight to ModelType, so a byte outside the enum's defined values
      // still comes back unchanged.
      get { return (ModelType)Data[_modelIndex]; }
      set { Data[_modelIndex] = (byte)value; }
    }
    #endregion

    /// <summary>
    /// Default constructor
    /// </summary>
    public InitCommand()
      : base(new byte[9])
    {
      // The base constructor gets the 9-byte buffer, and the command code is set here afterwards.
      Command = (byte)DeviceCommandResponseCode.Init;
    }
  }
}
