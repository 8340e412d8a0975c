using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
  /// <summary>
  /// Reads the holiday list
  /// </summary>
  public sealed class ReadHolidayListCommand : DeviceCommand
  {
    #region Private members

    /// <summary>
    /// Index of selector in data
    /// </summary>
    private const int _selectIndex = 0;

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public ReadHolidayListCommand()
    {
      Command = (byte)DeviceCommandResponseCode.ReadHolidayList;
    }

    #endregion

    #region ReadHolidayListCommand members

    /// <summary>
    /// Data
    /// </summary>
    public byte Select
    {
      get
      {
        // The constructor allocates no payload, so Data can be empty. In that case the getter
        // reports 0.
        if (Data.Length > 0)
          return Data[_selectIndex];
        else
          return 0;
      }
      set
      {
        // An empty Data is replaced by a one-byte array holding the value, so the payload grows
        // only once a selector is set.
        if (Data.Length > 0)
          Data[_selectIndex] = value;
        else
          Data = new byte[] { value };
      }
    }

    #endregion
  }
}
