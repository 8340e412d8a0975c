/*
 * Combines a time field and a date field, read in that order, into one DateTime.
 */
using System;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public class GetVntTimeResponse : VntCommandResponse
    {
        public DateTime VntTime { get; private set; }

        public GetVntTimeResponse(string operationName, string dataString)
            : base(operationName, dataString, true)
        {

        }
        
        protected override void ParseData()
        {
            TimeSpan time = ReadTime();
            DateTime date = ReadDate();
            // The time-of-day span is added to the date to produce the full timestamp.
            VntTime = date.Add(time);
        }


    }
}
