/*
 * Contract for a link to one component behind a peripheral: a typed command/response exchange, an
 * explicit disconnect, a hop count, and a Disconnected event.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;

namespace GalleTec.Peripheries.Connector.Abstractions;

public interface IComponentConnectionHandler<in TResponseBase, in TCommandBase>
    where TResponseBase : class
    where TCommandBase : class
{
    event EventHandler Disconnected;

    /// <summary>
    /// TResponse must derive from TResponseBase and have a parameterless constructor.
    /// </summary>
    Task<TResponse> SendReceiveAsync<TResponse>(TCommandBase command)
        where TResponse : TResponseBase, new();

    Task DisconnectAsync();

    ValueTask<int> GetNumberOfHopsAsync();
}
