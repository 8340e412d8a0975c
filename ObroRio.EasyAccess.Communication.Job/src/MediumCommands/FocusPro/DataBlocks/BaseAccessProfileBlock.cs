/*
 * Encodes an access profile into a fixed bit layout: flags, up to three door groups, an optional
 * time-zone record, and a start and end date, closed by a checksum. The setters only store values;
 * GetData does the encoding each time it is called, so it reflects the fields as they stand then.
 */
using System;
using System.Collections.Generic;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
    public class BaseAccessProfileBlock : IBlock
    {
        private CommandWriter writer;
        private int flags;
        private readonly List<int> doorGroups;
        private DateTime startDate = new DateTime(2000, 1, 1);
        private DateTime endDate = new DateTime(2050, 1, 1);
        private bool startDateActive;
        private bool endDateActive;
        private TimeZoneRecord timeZoneRecord;

        /// <inheritdoc />
        public BlockType BlockType => BlockType.BaseAccessProfile;

        public byte[] GetData()
        {
            // A writer at or past bit 128 holds an earlier result, so it is replaced and the
            // method recurses; each later call re-encodes from a fresh writer.
            if (writer.Position < 128)
            {
                writer.Write(flags, 8);
                writer.Write(0, 8);
                // Door groups need 10 bits (1 to 1000). The low 8 bits go into the byte slots at
                // bits 16 to 39 and the top 2 bits into the field at bit 40, e.g. 1000 gives 232
                // here and 3 there.
                foreach (int doorGroup in doorGroups)
                {
                    writer.Write(doorGroup, 8);
                }

                writer.Position = 40;
                foreach (int doorGroup in doorGroups)
                {
                    writer.Write(doorGroup >> 8, 2);
                }

                writer.Position = 48;
                // Without a time zone, the 40 bits a TimeZoneRecord would fill (bits 48 to 87) are
                // skipped, so the dates start at bit 88 either way.
                if (timeZoneRecord == null)
                {
                    writer.Position = 88;
                }
                else
                {
                    writer.Write(timeZoneRecord.GetData());
                }

                // Day, month and year are packed into 5, 4 and 6 bits, with the year stored as an
                // offset from 2000.
                writer.Write(startDate.Day, 5);
                writer.Write(startDate.Month, 4);
                writer.Write(startDate.Year - 2000, 6);
                writer.Write(startDateActive, 1);
                writer.Write(endDate.Day, 5);
                writer.Write(endDate.Month, 4);
                writer.Write(endDate.Year - 2000, 6);
                writer.Write(endDateActive, 1);
                writer.WriteCheckSum();
            }
            else
            {
                writer = new CommandWriter();
                return GetData();
            }

            return writer.GetBinaryData();
        }

        public BaseAccessProfileBlock()
        {
            writer = new CommandWriter();
            doorGroups = new List<int>();
        }

        public void SetBlockFlags(int flags)
        {
            this.flags = flags;
        }

        public void SetTimeZoneRecord(TimeZoneRecord timeZoneRecord)
        {
            this.timeZoneRecord = timeZoneRecord;
        }

        public void AddDoorGroup(int doorGroupNumber)
        {
            if (doorGroupNumber < 1 || doorGroupNumber > 1000)
            {
                throw new ArgumentOutOfRangeException(nameof(doorGroupNumber));
            }

            // The check runs before adding, so the limit is three groups, matching the three byte
            // slots in the layout.
            if (doorGroups.Count > 2)
            {
                throw new InvalidOperationException("Maximum door groups count exceeded.");
            }

            doorGroups.Add(doorGroupNumber);
        }

    	public void SetStartAndEndDate(ActivableDate start, ActivableDate end)
    	{
			// A null date keeps the field's current value, which starts as the default set on the
			// field, and a null IsActive counts as inactive.
			if (start.Date != null) { startDate = (DateTime)start.Date; }
    		startDateActive = (start.IsActive == true);
			if (end.Date != null) { endDate = (DateTime)end.Date; }
			endDateActive = (end.IsActive == true);
		}
    }
}
