/*
 * Sends a single request and awaits its response, sends one with a callback for the response, or
 * sends a batch with a callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObroRio.EasyAccess.Data.WriteStore
{
    public interface ICommandBus
    {
        Task<IResponse> Send(IRequest request);
        void Send(IRequest request, Action<IResponse> action);
        void Send(IEnumerable<IRequest> requests, Action<IResponse> action);
    }
}
