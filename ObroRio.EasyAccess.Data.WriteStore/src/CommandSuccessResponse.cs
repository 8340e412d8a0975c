/*
 * Reports that a command finished without error, carrying only the id of the request it answers.
 */
using System;
namespace ObroRio.EasyAccess.Data.WriteStore
{
    public class CommandSuccessResponse
        : IResponse
    {
        public CommandSuccessResponse(Guid requestId)
        {
            RequestId = requestId;
        }

        #region IResponse Members

        public Guid RequestId { get; private set; }

        #endregion
    }
}
