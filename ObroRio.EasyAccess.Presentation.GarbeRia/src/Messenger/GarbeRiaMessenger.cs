/*
 * Implements ISeaNetMessenger by forwarding send, register and unregister calls to the MVVM Light
 * messenger inherited from ViewModelBase.
 */
namespace ObroRio.EasyAccess.Presentation.GarbeRia.Messenger
{
    using GalaSoft.MvvmLight;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
    using System;

    public class GarbeRiaMessenger : ViewModelBase, ISeaNetMessenger
    {
        #region [ ISeaNetMessenger Members ]

        public void Send<T>(T message)
        {
            this.MessengerInstance.Send(message);
        }

        public void RegisterMessageType<TMessage>(object recipient, Action<TMessage> action)
        {
            this.MessengerInstance.Register(recipient, action);
        }

        /// <summary>
        /// Removes the recipient's registrations for TMessage only, leaving its other message types
        /// registered.
        /// </summary>
        public void UnregisterMessageType<TMessage>(object recipient)
        {
            this.MessengerInstance.Unregister<TMessage>(recipient);
        }

        #endregion
    }
}
