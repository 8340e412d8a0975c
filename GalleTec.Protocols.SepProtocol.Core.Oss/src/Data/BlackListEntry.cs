/*
 * Maps a 16-byte blacklist record onto a struct: a 10-byte credential id followed by six BCD date
 * bytes. It turns the id into hex text and the date into a DateTime through ComponentDateTimeBcd,
 * which decodes each BCD byte into two decimal digits.
 */
using System;
using System.Runtime.InteropServices;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Utility.Core.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data
{
    public struct BlackListEntry
    {
        /// <summary>
        /// SizeConst makes marshalling fill exactly 10 bytes here, which fixes where the date bytes
        /// start.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        internal byte[] credentialId;
        internal byte year_h;
        internal byte year_l;
        internal byte month;
        internal byte day;
        internal byte hour;
        internal byte minute;
        public string FormatedCredentialId
        {
            get
            {
                // BitConverter gives "0A-1B-..."; dropping the dashes leaves 20 uppercase hex
                // digits.
                return BitConverter.ToString(credentialId).Replace("-", "");
            }
        }

        public DateTime FormatedDateTime
        {
            get
            {
                return new ComponentDateTimeBcd(minute, hour, day, month, year_l, year_h).DateTime;
            }
        }

        /// <summary>
        /// Bytes are never negative, and 16 of them cannot overflow an int, so the sum is zero only
        /// when every byte is zero.
        /// </summary>
        public bool isEmpty()
        {
            int currentContent = 0;
            for (int i = 0; i < credentialId.Length; i++)
            {
                currentContent += credentialId[i];
            }

            currentContent += year_h;
            currentContent += year_l;
            currentContent += month;
            currentContent += day;
            currentContent += hour;
            currentContent += minute;

            return (currentContent == 0);
        }
    }

    public class ComponentDateTimeBcd : ComponentDateTime
    {
        public ComponentDateTimeBcd()
        {
            DateTime = System.DateTime.MinValue;
            DayOfTheWeek = -1;
            DateTimeStatus = false;
        }

        public ComponentDateTimeBcd(byte minute, byte hour, byte day, byte month, byte year_l, byte year_h = 20)
        {
            // The two year bytes are joined as high*100+low, and the seconds are always 0.
            DateTime = GalleTec.Utility.Core.Data.DateTimeFactory.Create(getFromBCD(year_h) * 100 + getFromBCD(year_l), getFromBCD(month), getFromBCD(day),
                    getFromBCD(hour), getFromBCD(minute), 0);
        }

        private int getFromBCD(byte bcd)
        {
            // The high nibble gives the tens and the low nibble the units, so 0x59 gives 5*10+9 =
            // 59.
            return (((0 * 100) + (10 * (bcd >> 4))) + (bcd & 0x0F));
        }
    }
}
