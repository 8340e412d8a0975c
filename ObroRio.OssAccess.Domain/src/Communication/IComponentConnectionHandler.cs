/*
 * Declares a link to one component that sends a command and awaits a caller-chosen response type
 * deriving from TResponseBase. It also reports its hop count and can be closed.
 */
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;

namespace ObroRio.OssAccess.Domain.Communication;

public interface IComponentConnectionHandler<TResponseBase, TCommandBase>
    where TResponseBase : class
    where TCommandBase : class
{
    event EventHandler Disconnected;
    Task<TResponse> SendReceiveAsync<TResponse>(TCommandBase command)
        where TResponse : TResponseBase, new();
    Task DisconnectAsync();
    ValueTask<int> GetNumberOfHopsAsync();
}
