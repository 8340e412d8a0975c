/*
 * Builds the medium request that writes a start date, an end date or both. Payload byte 1 is a
 * selector that decides which four-byte date blocks follow. A single start or end date uses one
 * block at index 2, while both dates use blocks at 2 and 6. The Select setter resizes the payload
 * between 6 and 10 bytes, and the date properties use the selector to find their block, so Select
 * must be set before the dates.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
    public sealed class WriteStartEndDateCommand : MediumCommandBase
    {
        #region Public Methods

        public WriteStartEndDateCommand()
            : base(MediumSubCommandResponseCode.WriteStartEndDate, new byte[10])
        {
        }

        #endregion Public Methods

        #region Public Properties

        public StartEndDateSelector Select
        {
            get { return (StartEndDateSelector)Data[1]; }

            set
            {
                Data[1] = (byte)value;

                // Both dates need 2 + 4 + 4 = 10 bytes. Growing the array keeps every existing
                // byte, so a start date already written at index 2 survives.
                if (value == StartEndDateSelector.Both)
                {
                    if (Data.Length != 10)
                    {
                        byte[] newData = new byte[10];
                        Array.Copy(this.Data, newData, this.Data.Length);

                        this.Data = newData;
                    }
                }
                else if (Data.Length != 6)
                {
                    // A single date needs 2 + 4 = 6 bytes, and the copy keeps the first six,
                    // dropping any end date at index 6. Switching from Both to End therefore
                    // leaves the old start date at index 2, where EndDate now reads it.
                    byte[] newData = new byte[6];
                    Array.Copy(this.Data, newData, newData.Length);

                    this.Data = newData;
                }
            }
        }

        public MediumDate StartDate
        {
            get
            {
                // Every selector other than End places the start date at index 2.
                if (Select != StartEndDateSelector.End)
                    return GetDate(2);

                return null;
            }

            set
            {
                // An End-only selector has no start block, so null is accepted and ignored, while
                // any other value throws.
                if (Select == StartEndDateSelector.End)
                {
                    if (value != null)
                        throw new ArgumentException("Can't set start date if Select is not set properly");
                }
                else
                    SetDate(2, value);
            }
        }

        public MediumDate EndDate
        {
            get
            {
                // The end block sits at index 2 when it is the only date and at 6 otherwise,
                // behind the start block. A Start-only selector has no end block.
                switch (Select)
                {
                    case StartEndDateSelector.Start:
                        return null;
                    case StartEndDateSelector.End:
                        return GetDate(2);
                    default:
                        return GetDate(6);
                }
            }
            set
            {
                switch (Select)
                {
                    case StartEndDateSelector.Start:
                        // When only the start date is sent, null is the only value accepted here.
                        if (value != null)
                            throw new ArgumentException("Can't set end date if Select is not set properly");
                        break;
                    case StartEndDateSelector.End:
                        SetDate(2, value);
                        break;
                    default:
                        SetDate(6, value);
                        break;
                }
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Each block holds the enable flag, day, month and two-digit year in that order.
        /// MediumDate receives them as flag, four-digit year, month and day.
        /// </summary>
        private MediumDate GetDate(int offset)
        {
            MediumDate current = new MediumDate(
                EndianBitConverter.Little.ToBoolean(Data, offset),
                GetDateTimeSepFormat.Get4LetterYear(Data[offset + 3]),
                Data[offset + 2],
                Data[offset + 1]);

            return current;
        }

        private void SetDate(int offset, MediumDate value)
        {
            // A block that exists is always written in full, so null is rejected here. To leave
            // out a date, choose a selector without its block instead.
            if (value == null)
                throw new ArgumentNullException("value");

            // offset is post-incremented to step through the four bytes: the flag, then day, month
            // and year. A MediumDate without a date stores zeros for all three date bytes.
            EndianBitConverter.Little.CopyBytes(value.IsEnabled, Data, offset++);
            if (value.Date.HasValue == false)
            {
                Data[offset++] = 0;
                Data[offset++] = 0;
                Data[offset] = 0;
            }
            else
            {
                Data[offset++] = (byte)value.Date.Value.Day;
                Data[offset++] = (byte)value.Date.Value.Month;
                Data[offset] = (byte)GetDateTimeSepFormat.Get2LetterYear(value.Date.Value.Year);
            }
        }

        #endregion Private Methods
    }
}
