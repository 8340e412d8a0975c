/*
 * Collects up to three TimeZoneRecords and writes their 40-bit encodings back to back, followed by
 * a checksum at bit 120. As in the other blocks, a writer already at or past bit 128 is replaced,
 * so each GetData call re-encodes the current records.
 */
using System;
using System.Collections.Generic;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
    public class TimeZonesBlock : IBlock
    {
        private CommandWriter writer;
        private readonly List<TimeZoneRecord> timeZoneRecords;

        public BlockType BlockType => BlockType.TimeZones;

        public byte[] GetData()
        {
            if (writer.Position < 128)
            {
                foreach (TimeZoneRecord t in timeZoneRecords)
                {
                    byte[] data = t.GetData();
                    writer.Write(data);
                }

                // Three records fill exactly bits 0 to 119; with fewer, this jump leaves the
                // unused space before the checksum.
                writer.Position = 120;
                writer.WriteCheckSum();
            }
            else
            {
                writer = new CommandWriter();
                return GetData();
            }

            return writer.GetBinaryData();
        }

        public TimeZonesBlock()
        {
            writer = new CommandWriter();
            timeZoneRecords = new List<TimeZoneRecord>();
        }

        public void AddTimeZoneRecord(TimeZoneRecord timeZoneRecord)
        {
            if (timeZoneRecord == null)
            {
                throw new ArgumentNullException(nameof(timeZoneRecord));
            }

            // The check runs before adding, so the limit is three records.
            if (timeZoneRecords.Count > 2)
            {
                throw new InvalidOperationException("Maximum time records count exceeded.");
            }

            timeZoneRecords.Add(timeZoneRecord);
        }
    }
}
