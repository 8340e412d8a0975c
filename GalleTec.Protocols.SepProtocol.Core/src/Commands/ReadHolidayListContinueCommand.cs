using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Reads the holiday continue list
  /// </summary>
  public sealed class ReadHolidayListContinueCommand : DeviceCommand
  {
    #region Private members
    /// <summary>
    /// Index of block in data
    /// </summary>
    private const int _blockIndex = 0;
    #endregion

    #region Constructors
    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadHolidayListContinueCommand() : base(new byte[1])
    {
      Command = (byte)DeviceCommandResponseCode.ReadHolidayListContinue;
    }
    #endregion

    #region ReadHolidayListContinus members
    /// <summary>
    /// Next block to read
    /// </summary>
    public byte Block
    {
      // Block occupies the only payload byte and names the next block to fetch.
      get { return Data[_blockIndex]; }
      set { Data[_blockIndex] = value; }
    }
    #endregion    
  }
}
