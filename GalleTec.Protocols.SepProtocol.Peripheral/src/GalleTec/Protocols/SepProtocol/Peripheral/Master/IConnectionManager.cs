using System;
using GalleTec.Protocols.InterCom.Net.Network;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Master
{
    /// <summary>
    /// One InterCom connection that carries one request at a time and hands back its response.
    /// </summary>
    public interface IConnectionManager<TCommandBase, TResponseBase>
        where TCommandBase : class
        where TResponseBase : class
    {
        event EventHandler Connected;

        event EventHandler Disconnected;

        bool IsConnected { get; }

        NetworkAddress RemoteAddress { get; }

        IAsyncResult BeginSendReceive<TResponse>(TCommandBase command, AsyncCallback callback, object state)
            where TResponse : TResponseBase, new();

        TResponse EndSendReceive<TResponse>(IAsyncResult ar) where TResponse : TResponseBase, new();
    }
}
