/*
 * Contract for a request with a Guid id, which the handlers shown copy into their responses.
 */
using System;

namespace ObroRio.EasyAccess.Data.WriteStore
{
    public interface IRequest
    {
        Guid RequestId { get; }
    }
}
