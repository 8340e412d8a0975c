/*
 * Builds a 16-byte block for writing to a medium. Byte 0 holds block type 1 and bytes 1–2 the lock
 * code little-endian. An eight-character version string starts at byte 3, a packed 16-bit date
 * starts at byte 11, and byte 15 holds a checksum over bytes 0–14. The block and the target
 * address are handed to the WriteBlockCommand base through MediumData and Address.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium;
using GalleTec.Utility.Core.Converter;
using System;
using System.Collections;
using System.Linq;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{
  public sealed class WriteLaunchMediumAcknowledge : WriteBlockCommand
  {
    private const byte _blockType = 1;
    private const int _blockTypeIndex = 0;
    private const int _lockCodeIndex = 1;
    private const int _versionIndex = 3;
    private const int _datendex = 11;
    private const int _checksumIndex = 15;

    public WriteLaunchMediumAcknowledge(ushort lockCode, string version, DateTime date, ushort address)
    {
      byte[] data = new byte[16];
      data[_blockTypeIndex] = _blockType;
      EndianBitConverter.Little.CopyBytes(lockCode, data, _lockCodeIndex);
      EndianBitConverter.Little.CopyBytes(GetString(version, 8), data, _versionIndex);
      EndianBitConverter.Little.CopyBytes(GetDate(date), data, _datendex);
      // Must run after every other field is written, because the checksum covers bytes 0–14.
      data[_checksumIndex] = Checksum.CalculateChecksum(data.Take(_checksumIndex));

      MediumData = data;
      Address = address;
    }

    /// <summary>
    /// Fits the text to exactly size characters. With size 8, "1.2" becomes "1.200000", and a
    /// longer string is cut to its first eight characters.
    /// </summary>
    private string GetString(string data, int size)
    {
      if (data.Length > size)
      {
        // shorten the string to 'size' characters
        return data.Remove(size, data.Length - size);
      }
      if (data.Length < size)
      {
        // make the string at least 'size' characters long
        return data.PadRight(size, '0');
      }
      return data;
    }

    /// <summary>
    /// Packs the date into 16 bits, lowest first: day in bits 0–4, month in bits 5–8, and the
    /// Get2LetterYear value in bits 9–15. Example: 21 December with a year value of 24 gives 21 +
    /// 12·32 + 24·512 = 12693.
    /// </summary>
    private ushort GetDate(DateTime date)
    {
      ushort value = 0;
      BitArray BitArray = new BitArray(2 * 8);
      int index = 0;
      byte day = (byte)date.Day;
      for (int i = 0; i < 5; i++)
      {
        BitArray[index++] = day.GetBitToBoolean(i);
      }
      byte month = (byte)date.Month;
      for (int i = 0; i < 4; i++)
      {
        BitArray[index++] = month.GetBitToBoolean(i);
      }
      byte year = (byte)GetDateTimeSepFormat.Get2LetterYear(date.Year);
      for (int i = 0; i < 7; i++)
      {
        BitArray[index++] = year.GetBitToBoolean(i);
      }
      // Sums a power of two for each set bit to turn the bit array into the ushort.
      for (int i = 0; i < BitArray.Count; i++)
      {
        if (BitArray[i])
        {
          value += Convert.ToUInt16(Math.Pow(2.0, i));
        }
      }
      return value;
    }
  }
}
