using System;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;


namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Disables a card medium
  /// </summary>
  public class DisableMediumCodeCommand : DeviceCommand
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
    public DisableMediumCodeCommand()
      : base(new byte[3] )
    {
      // The command code is set after the base constructor allocates the 3-byte payload.
      Command = (byte) DeviceCommandResponseCode.DisableMediumCode;
    }

    #endregion

    #region DeviceCommand members

    /// <summary>
    /// Medium code
    /// </summary>
    public uint MediumCode
    {
      // The medium code uses three little-endian bytes, so values range from 0 to 0xFFFFFF.
      get { return EndianBitConverter.Little.ToUInt32(Data, _mcIndex, 3); }
      set { EndianBitConverter.Little.CopyBytes(value, 3, Data, _mcIndex); }
    }
    #endregion
  }
}
