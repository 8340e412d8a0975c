using System.Collections.Generic;

namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Writes one part of the list of media authorised at a lock, laid out as
    /// <see cref="WriteMediaListCommand"/>.
    /// </summary>
    public class WriteAuthorizationMediaListCommand : WriteMediaListCommand
    {
        public WriteAuthorizationMediaListCommand(int cylinderCode, IEnumerable<int> mediaCodes, bool first, bool last)
            : base(UiuCommandCodes.WriteAuthorizationList, cylinderCode, mediaCodes, first, last)
        {
        }
    }
}
