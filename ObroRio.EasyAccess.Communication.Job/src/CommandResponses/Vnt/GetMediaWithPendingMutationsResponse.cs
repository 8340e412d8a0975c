/*
 * Reads a count-prefixed list of medium numbers. The base class's read methods consume the payload
 * in order.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public class GetMediaWithPendingMutationsResponse : VntCommandResponse
    {
        public IEnumerable<int> MediaList { get; private set; }

        public GetMediaWithPendingMutationsResponse(string operationName, string dataString)
            : base(operationName, dataString, true)
        {
            MediaList = new List<int>();
        }

        protected override void ParseData()
        {
            // The first value is the number of entries, and exactly that many values follow. A
            // count of 0 leaves an empty read-only list.
            int numberOfMedia = ReadUInt(false);

            var numberList = new List<int>();

            for (int i = 0; i < numberOfMedia; ++i)
            {
                numberList.Add(ReadUInt(false));
            }

            MediaList = numberList.AsReadOnly();
        }
    }
}
