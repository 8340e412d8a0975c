using System;
using System.Threading.Tasks;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Master
{
    /// <summary>
    /// A connection through the peripheral to a component. Connecting and disconnecting end with
    /// the Connected or Disconnected event; a connection that can't be opened ends with
    /// Disconnected too.
    /// </summary>
    public interface IComponentConnectionManager<TResponseBase, TCommandBase, TSettings>
        where TResponseBase : class
        where TCommandBase : class
        where TSettings : ComponentConnectionSettings
    {
        event EventHandler Connected;

        event EventHandler Disconnected;

        Task ConnectAsync(TSettings settings);

        Task DisconnectAsync();

        Task<TResponse> SendReceiveAsync<TResponse>(TCommandBase command) where TResponse : TResponseBase, new();
    }
}
