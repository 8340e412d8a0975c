/*
 * Nullable calendar date limited to years 2000 to 2100 and stored without a time of day. It is
 * sent as three bytes: year minus 2000, month and day. An unset value is sent as three zero bytes.
 */
using System;
using System.IO;
using GalleTec.Utility.Core;
using GalleTec.Utility.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Data
{
    public class Date
    {
        private DateTime? _value;

        public DateTime? Value
        {
            get { return _value; }
            set
            {
                if (value == null)
                {
                    _value = null;
                    return;
                }
                if (value.Value.Year < 2000 || value.Value.Year > 2100)
                    throw new ArgumentOutOfRangeException("value", "Year is out of range");
                // .Date drops the time part, so a value set with a time reads back at midnight.
                _value = value.Value.Date;
            }
        }

        internal void Serialize(BinaryWriter writer)
        {
            if (Value != null)
            {
                writer.Write((byte) (Value.Value.Year - 2000));
                writer.Write((byte) Value.Value.Month);
                writer.Write((byte) Value.Value.Day);
            }
            else
            {
                writer.Write((byte) 0);
                writer.Write((byte) 0);
                writer.Write((byte) 0);
            }
        }

        internal void Deserialize(BinaryReader reader)
        {
            var year = reader.ReadByte();
            var month = reader.ReadByte();
            var day = reader.ReadByte();

            // Assigning through Value applies the year check, so a decoded date later than 2100
            // throws.
            Value = DateTimeFactory.TryCreate(year + 2000, month, day);
        }
    }
}
