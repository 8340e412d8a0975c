/*
 * Decodes the pending mutations of one medium: its code, then a count-prefixed list of job
 * numbers, read in sequence through the base class's readers.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public class GetPendingMutationsResponse : VntCommandResponse
    {
        public IEnumerable<int> JobNumberList { get; private set; }

        public int MediumCode { get; private set; }

        public GetPendingMutationsResponse(string operationName, string dataString)
            : base(operationName, dataString, true)
        {
            JobNumberList = new List<int>();
        }

        protected override void ParseData()
        {
            // The medium code comes first, and the count after it. Swapping these two reads would
            // misread the whole list.
            MediumCode = ReadUInt(false);

            int numberOfJobNumbers = ReadUInt(false);

            var numberList = new List<int>();

            for (int i = 0; i < numberOfJobNumbers; ++i)
            {
                numberList.Add(ReadUInt(false));
            }

            // The list is exposed read-only. Before ParseData runs, JobNumberList is an empty
            // list.
            JobNumberList = numberList.AsReadOnly();
        }
    }
}
