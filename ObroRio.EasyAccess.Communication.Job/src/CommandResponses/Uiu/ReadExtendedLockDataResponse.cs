/*
 * Decodes an extended lock data reply into properties. ParseData reads the fields strictly in wire
 * order from the base class's Data reader. Eight 10-byte time zone blocks go to ParseTimeZones,
 * and two day/month/year triples become the freepass dates. A 100-byte trailing block is always
 * consumed. Its first six bytes are decoded into software and collection settings only when
 * ExtendedVersion is non-zero; otherwise those properties keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Data;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class ReadExtendedLockDataResponse : CommandResult
    {
        public ReadExtendedLockDataResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public ReadExtendedLockDataResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        public int CylinderCode { get; private set; }

        public byte ExtendedVersion { get; private set; }

        public byte FreepassMode { get; private set; }

        public TimeZone[] TimeZones { get; private set; }

        public bool FreepassStartActive { get; private set; }

        public DateTime FreepassStart { get; private set; }

        public bool FreepassEndActive { get; private set; }

        public DateTime FreepassEnd { get; private set; }

        public bool LedConfiguration { get; private set; }

        public bool WriteTransactionsOnMedium { get; private set; }

        public bool WriteScListOnMedium { get; private set; }

        public bool CollectEventTransactions { get; private set; }

        public bool CollectBatteryWarnings { get; private set; }

        public bool AllowAccessOnWriteError { get; private set; }

        public int TransactionCountPerMedium { get; private set; }

        public int BatteryWarningsMediumCount { get; private set; }

        public byte SwConfig { get; private set; }

        public byte SoftwareVariantAc { get; private set; }

        public byte SoftwareVariantLockMulti { get; private set; }

        public byte[] DummyData { get; private set; }

        protected override void ParseData()
        {
            // Company and system codes sit ahead of the cylinder code in the stream and are read
            // only to advance the reader.
            Data.ReadInt(16); //CompanyCode
            Data.ReadByte(); //SystemCode
            
            CylinderCode = Data.ReadInt(32); //CylinderCode
            ExtendedVersion = Data.ReadByte(); //ExtendedVersion
            FreepassMode = Data.ReadByte(); //Freepassmode

            // 80 bytes hold eight zones of 10 bytes each; see ParseTimeZones.
            TimeZones = ParseTimeZones(Data.ReadBytes(80)); //TimeZones

            FreepassStartActive = Data.ReadBool(8); //FreepassStartActive

            // Day and month are raised to at least 1 so that zero fields still form a valid date,
            // and the year is an offset from 2000. For example, bytes 0, 0, 0 give 2000-01-01.
            int day = Math.Max(1, Data.ReadInt(8));
            int month = Math.Max(1, Data.ReadInt(8));
            int year = Data.ReadInt(8);
            FreepassStart = DateTimeFactory.Create(2000 + year, month, day); //StartDate
            
            FreepassEndActive = Data.ReadBool(8); //FreepassEndActive

            day = Math.Max(1, Data.ReadInt(8));
            month = Math.Max(1, Data.ReadInt(8));
            year = Data.ReadInt(8);
            FreepassEnd = DateTimeFactory.Create(2000 + year, month, day); //FreepassEnd

            LedConfiguration = Data.ReadBool(8); //LedConfiguration
            WriteTransactionsOnMedium = Data.ReadBool(8); //WriteTransactionsOnMedium
            WriteScListOnMedium = Data.ReadBool(8); //WriteScListOnMedium

            // The reader always advances past all 100 bytes, even for version 0, so that nothing
            // read afterwards is misaligned.
            DummyData = Data.ReadBytes(100); //DummyData

            // With ExtendedVersion 0, the six properties below stay at false or 0.
            if (ExtendedVersion == 0)
                return;

            // Bits 0–1 give SwConfig, bit 6 gives the AC variant and bit 7 gives the multi-lock
            // variant. For example, sw = 0xC1 gives SwConfig 1, SoftwareVariantAc 1 and
            // SoftwareVariantLockMulti 1.
            byte sw = DummyData[0];
            SwConfig = (byte)(sw & 0x03);
            SoftwareVariantAc = (byte)((sw >> 6) & 0x01);
            SoftwareVariantLockMulti = (byte)(sw >> 7);
            // Any non-zero byte counts as true. The two counts are single bytes, so each is in the
            // range 0–255.
            CollectEventTransactions = Convert.ToBoolean(DummyData[1]);
            CollectBatteryWarnings = Convert.ToBoolean(DummyData[2]);
            AllowAccessOnWriteError = Convert.ToBoolean(DummyData[3]);
            TransactionCountPerMedium = DummyData[4];
            BatteryWarningsMediumCount = DummyData[5];
        }

        /// <summary>
        /// Splits the 80-byte block into eight zones at offsets i*10. In each zone, bytes 0–1 are
        /// active flags and bytes 2–9 are hour/minute pairs for Time1 start and end, then Time2
        /// start and end. The method indexes data directly, so it needs at least 80 bytes.
        /// </summary>
        private TimeZone[] ParseTimeZones(byte[] data)
        {
            var list = new List<TimeZone>();
            for (int i = 0; i < 8; i++)
            {
                int offset = i * 10;

                // Time3 is created so that it is non-null, but no bytes are assigned to it.
                var timeZone = new TimeZone() {Time1 = new TimeRange(), Time2 = new TimeRange(), Time3 = new TimeRange()};

                bool time1Aktive = Convert.ToBoolean(data[offset]);
                bool time2Aktive = Convert.ToBoolean(data[offset + 1]);
                // The state id is 5 when either flag byte is non-zero and 3 when both are zero.
                timeZone.TimeZoneStateId = (time1Aktive || time2Aktive) ? 5 : 3;

                byte hour = data[offset + 2];
                byte minute = data[offset + 3];
                timeZone.Time1.StartTime = new TimeSpan(hour, minute, 0);

                hour = data[offset + 4];
                minute = data[offset + 5];
                timeZone.Time1.EndTime = new TimeSpan(hour, minute, 0);

                hour = data[offset + 6];
                minute = data[offset + 7];
                timeZone.Time2.StartTime = new TimeSpan(hour, minute, 0);

                hour = data[offset + 8];
                minute = data[offset + 9];
                timeZone.Time2.EndTime = new TimeSpan(hour, minute, 0);

                list.Add(timeZone);
            }
            return list.ToArray();
        }
    }
}
