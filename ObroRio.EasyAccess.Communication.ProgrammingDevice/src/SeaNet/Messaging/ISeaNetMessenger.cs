/*
 * Typed messaging contract: Send takes a message of any type, and each recipient registers or
 * unregisters an action per message type.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging
{
    public interface ISeaNetMessenger
    {
        void Send<TMessage>(TMessage message);

        void RegisterMessageType<TMessage>(object recipient, System.Action<TMessage> action);

        void UnregisterMessageType<TMessage>(object recipient);
    }
}
