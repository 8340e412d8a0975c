/*
 * Builds the Enable command with a 3-byte payload: a little-endian facility code in bytes 0–1,
 * followed by a one-byte system code.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Enable touchless reading, PZ-Code free
  /// </summary>
  public class EnableCommand : DeviceCommand
  {
    #region Private members

    /// <summary>
    /// The facility code takes two bytes, so the system code starts at index 2.
    /// </summary>
    private const int FacilityCodeIndex = 0;
    private const int SystemCodeIndex = 2;

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public EnableCommand()

      : base(DeviceCommandResponseCode.Enable, new byte[3])
    {
    }

    #endregion

    #region EnableCommand members

    /// <summary>
    /// Facility code
    /// </summary>
    public ushort FacilityCode
    {
      // The code is little-endian, so facility code 5555 (0x15B3) is stored as Data[0]=0xB3 and
      // Data[1]=0x15.
      get { return EndianBitConverter.Little.ToUInt16(Data, FacilityCodeIndex); }
      set { EndianBitConverter.Little.CopyBytes(value, Data, FacilityCodeIndex); }
    }

    /// <summary>
    /// System code
    /// </summary>
    public byte SystemCode
    {
      // The system code is a single raw byte with no conversion or range check.
      get { return Data[SystemCodeIndex]; }
      set { Data[SystemCodeIndex] = value; }
    }
    #endregion
  }
}
