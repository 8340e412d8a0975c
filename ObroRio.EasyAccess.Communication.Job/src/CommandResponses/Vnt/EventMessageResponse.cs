using GalleTec.Utility.Core.Data;
using ObroRio.EasyAccess.Common.Services.Transactions;
using System;
using System.Net;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    /// <summary>
    /// Decodes a text event message into a timestamp, five numeric fields and an IP address. The
    /// base constructor is passed false, so no error code is read before the payload.
    /// </summary>
    public class EventMessageResponse : VntCommandResponse, IEventMessageResponse
    {
        public EventMessageResponse(string operationName, string dataString)
            : base(operationName, dataString, false) { }

        public DateTime TimeStamp { get; private set; }

        public int Source { get; private set; }

        public int MediumCode { get; private set; }

        public int EventType { get; private set; }

        public int SpecialCode { get; private set; }

        public IPAddress IpAddress { get; private set; }

        public int SequenceNumber { get; private set; }

        protected override void ParseData()
        {
            // The time is read before the date, and the two are combined to the second.
            TimeSpan time = ReadTime();
            DateTime date = ReadDate();
            TimeStamp = DateTimeFactory.Create(date.Year, date.Month, date.Day, time.Hours, time.Minutes, time.Seconds);

            // Source, medium, event type and special code are comma-separated numbers. The address
            // comes next, and the sequence number is read last.
            Source = ReadUInt();
            MediumCode = ReadUInt();
            EventType = ReadUInt();
            SpecialCode = ReadUInt();
            IpAddress = ReadAddress();
            SequenceNumber = ReadUInt();
        }
    }
}
