/*
 * Maps an 18-byte transaction record onto a struct: six BCD date bytes, a 10-byte credential id,
 * an event id and an event info byte. It exposes the date as a DateTime through
 * ComponentDateTimeBcd and the event id as EventTransactionType.
 */
using System;
using System.Runtime.InteropServices;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data
{
    /// <summary>
    /// The field order sets the marshalled layout, so reordering fields shifts every value read
    /// from the record.
    /// </summary>
    public struct Transaction
    {
        internal byte year_h;
        internal byte year_l;
        internal byte month;
        internal byte day;
        internal byte hour;
        internal byte minute;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        internal byte[] credentialId;
        internal byte eventId;
        internal byte eventInfo;
        public string FormatedCredentialId
        {
            get
            {
                return BitConverter.ToString(credentialId).Replace("-","");
            }
        }

        public DateTime FormatedDateTime
        {
            get
            {
                return new ComponentDateTimeBcd(minute, hour, day, month, year_l, year_h).DateTime;
            }
        }

        public EventTransactionType EventId
        {
            get
            {
                // The cast does not check the value, so an unknown event byte comes back as an
                // unnamed enum value.
                return (EventTransactionType)eventId;
            }
        }

        public byte EventInfo
        {
            get
            {
                return eventInfo;
            }
        }

        /// <summary>
        /// Works like BlackListEntry.isEmpty, but the two event bytes count as well, so a record
        /// with only an event byte set is not empty.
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

            currentContent += eventId;
            currentContent += eventInfo;

            return (currentContent == 0);
        }
    }
}
