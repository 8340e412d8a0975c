using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Reads the list of enabled medium codes
  /// </summary>
  public class ReadEnabledMediumCodeCommand : DeviceCommand
  {
    #region Private members

    /// <summary>
    /// Valid start codes run from 1 to 101001. The setter replaces anything outside this range with
    /// 1.
    /// </summary>
    private const uint _mcMin = 1;
    private const uint _mcMax = 101001;

    private const int _startMCIndex = 0;

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadEnabledMediumCodeCommand()
      : base(new byte[3] )
    {
      Command = (byte) DeviceCommandResponseCode.ReadEnabledMediumCode;
    }

    #endregion

    #region ReadEnabledMediumCodeCommand members

    /// <summary>
    /// Gets or sets the starting MC value to read the list from.
    /// If value is outside "valid" range, startMC will automatically set to 1.
    /// Range: 1 - 101001
    /// </summary>
    public uint StartMC
    {
      get 
      { 
        // a little hack to get a 4 byte value from a 3 byte array...
        return EndianBitConverter.Little.ToUInt32(Data, _startMCIndex, 3); 
      }
      set 
      {
        // Just setting to 1, if value is out of normal range...
        if (value < _mcMin || value > _mcMax)
        {
          // The setter replaces Data with a new 3-byte array instead of writing in place. For
          // example, 0 or 101002 becomes 1.
          Data = EndianBitConverter.Little.GetBytes(1, 3, true);
        }
        else
        {
          // The cast is lossless because values up to 101001 fit in int and in three bytes.
          Data = EndianBitConverter.Little.GetBytes((int)value, 3, true);
        }
      }
    }
    #endregion
  }
}
