/*
 * Decodes a lock data reply into codes, a version string, transaction settings, the lock clock, a
 * holiday block and summer-time dates. ParseData reads the fields in wire order from Data. Dates
 * are built through DateTimeFactory from single bytes, with the year given as an offset from 2000.
 */
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Data;
using System;
using System.Text;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class ReadLockDataResponse : CommandResult
    {
        public int CompanyCode { get; private set; }

        public int SystemCode { get; private set; }

        public int CylinderCode { get; private set; }

        public int Model { get; private set; }

        public string SoftwareVersion { get; private set; }

        public int MediaListSize { get; private set; }

        public bool TransactionsEnabled { get; private set; }

        public bool TransactionsOverwritingEnabled { get; private set; }

        public int TransactionsLimit { get; private set; }

        public byte TransactionsStatus { get; private set; }

        public DateTime DateTime { get; private set; }

        public DayOfWeek Day { get; private set; }

        public bool DateTimeStatus { get; private set; }

        public byte[] HolidayList { get; private set; }

        public bool SummerTimeOn { get; private set; }

        public DateTime SummerTimeStart { get; private set; }

        public DateTime SummerTimeEnd { get; private set; }

        public ReadLockDataResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public ReadLockDataResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        protected override void ParseData()
        {
            this.CompanyCode = Data.ReadInt(16);
            this.SystemCode = Data.ReadInt(8);
            this.CylinderCode = Data.ReadInt(32);
            this.Model = Data.ReadInt(8);

            // Seven bytes are decoded as ASCII exactly as received.
            var tempBytes = Data.ReadBytes(7);
            this.SoftwareVersion = System.Text.Encoding.ASCII.GetString(tempBytes);

            this.MediaListSize = Data.ReadInt(32);

            this.TransactionsEnabled = Data.ReadBool(8);
            this.TransactionsOverwritingEnabled = Data.ReadBool(8);
            this.TransactionsLimit = Data.ReadInt(16);
            this.TransactionsStatus = (byte) Data.ReadInt(8);

            // The seven clock bytes are in the order hour, minute, second, day, month, year offset
            // and weekday. Indexes 3 to 5 are reversed into the year, month and day order.
            tempBytes = Data.ReadBytes(7);
            this.DateTime = DateTimeFactory.Create(2000 + tempBytes[5], tempBytes[4], tempBytes[3], 
                                tempBytes[0], tempBytes[1], tempBytes[2]);
            // The weekday byte is taken modulo 7, so 7 maps to 0 (Sunday) and values 0–6 map
            // directly onto DayOfWeek.
            this.Day = (DayOfWeek)(tempBytes[6] % 7);

            this.DateTimeStatus = Data.ReadBool(8);
            // The 48 holiday bytes are kept raw and are not decoded.
            this.HolidayList = Data.ReadBytes(48);

            this.SummerTimeOn = Data.ReadBool(8);

            // The four bytes are day and month of the start, then day and month of the end. No
            // year comes from the lock, so both dates use the current year of the local clock.
            tempBytes = Data.ReadBytes(4);
            
            this.SummerTimeStart = DateTimeFactory.Create(DateTime.Now.Year, tempBytes[1], tempBytes[0]);
            this.SummerTimeEnd = DateTimeFactory.Create(DateTime.Now.Year, tempBytes[3], tempBytes[2], new DateTime(2000, 01, 02));
        }
    }
}
