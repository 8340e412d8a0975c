using System;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;


namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Enables a card medium
  /// </summary>
  public class EnableMediumCodeCommand : DeviceCommand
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
    public EnableMediumCodeCommand()
      : base(new byte[3] )
    {
      Command = (byte) DeviceCommandResponseCode.EnableMediumCode;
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
