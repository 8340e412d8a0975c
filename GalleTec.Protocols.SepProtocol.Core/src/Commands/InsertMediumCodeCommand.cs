using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Inserts a card medium
  /// </summary>
  public class InsertMediumCodeCommand : DeviceCommand
  {
    #region Private members

    /// <summary>
    /// Index of the card medium code in data
    /// </summary>
    private const int _mcIndex = 0;

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public InsertMediumCodeCommand()
      : base(new byte[3])
    {
      Command = (byte)DeviceCommandResponseCode.InsertMediumCode;
    }

    #endregion

    #region DeviceCommand members
    /// <summary>
    /// Medium code
    /// </summary>
    public uint MediumCode
    {
      // The medium code takes three little-endian bytes, so it spans 0 to 0xFFFFFF.
      get { return EndianBitConverter.Little.ToUInt32(Data, _mcIndex, 3); }
      set { EndianBitConverter.Little.CopyBytes(value, 3, Data, _mcIndex); }
    }
    #endregion
  }
}
