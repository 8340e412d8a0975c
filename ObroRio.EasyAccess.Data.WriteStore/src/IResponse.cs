/*
 * Contract for a response, which is tied to its request by the request's Guid.
 */
using System;

namespace ObroRio.EasyAccess.Data.WriteStore
{
    public interface IResponse
    {
        Guid RequestId { get; }
    }
}
