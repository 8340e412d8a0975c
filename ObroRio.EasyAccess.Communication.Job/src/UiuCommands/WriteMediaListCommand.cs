using System.Collections.Generic;

namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Writes one part of the medium list of a lock: the 32-bit cylinder code, whether the part
    /// is the first and the last of the list, then the 24-bit medium codes. The first part
    /// replaces the list; an empty single part clears it.
    /// </summary>
    public class WriteMediaListCommand : UiuCommand
    {
        public WriteMediaListCommand(int cylinderCode, IEnumerable<int> mediaCodes, bool first, bool last)
            : this(UiuCommandCodes.WriteMediaList, cylinderCode, mediaCodes, first, last)
        {
        }

        protected WriteMediaListCommand(UiuCommandCodes code, int cylinderCode, IEnumerable<int> mediaCodes, bool first, bool last)
            : base(code)
        {
            Writer.Write(cylinderCode, 32);
            Writer.Write(first);
            Writer.Write(last);
            foreach (int mediumCode in mediaCodes)
            {
                Writer.Write(mediumCode, 24);
            }
        }
    }
}
