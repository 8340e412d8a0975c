/*
 * Decodes an authorization media list reply into an array of media numbers, each read with width
 * 24.
 */
using GalleTec.Protocols.Utility;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class ReadMediaListResponse : CommandResult
    {
        public ReadMediaListResponse(byte commandCode, string data64)
            : base(commandCode, data64)
        { }

        public ReadMediaListResponse(byte commandCode, CommandReader reader)
        : base(commandCode, reader)
        { }

        public int[] AllowedMedia { get; private set; }

        protected override void ParseData()
        {
            var mediumList = new List<int>();
            // Reading continues only while more than 16 units remain past Position, so the final
            // 16 are left unread. A payload with 16 or fewer units left gives an empty array.
            while(Data.Position + 16 < Data.Size)
            {
                int medium = Data.ReadInt(24);
                mediumList.Add(medium);
            }

            AllowedMedia = mediumList.ToArray();
        }
    }
}
