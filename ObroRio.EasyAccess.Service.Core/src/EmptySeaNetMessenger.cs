namespace ObroRio.EasyAccess.Service.Core
{
    using System;

    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;

    /// <summary>
    /// The empty SeaNet messenger.
    /// </summary>
    public class EmptySeaNetMessenger : ISeaNetMessenger
    {
        #region Public Methods and Operators

        /// <summary>
        /// The send empty method.
        /// </summary>
        /// <typeparam name="TMessage">
        /// The  type of method.
        /// </typeparam>
        /// <param name="message">
        /// The message.
        /// </param>
        public void Send<TMessage>(TMessage message)
        {
        }

        /// <summary>
        /// The register message type empty method.
        /// </summary>
        /// <param name="recipient">
        /// The action recipient.
        /// </param>
        /// <param name="action">
        /// The registered action.
        /// </param>
        /// <typeparam name="TMessage">
        /// The type of register message.
        /// </typeparam>
        public void RegisterMessageType<TMessage>(object recipient, Action<TMessage> action)
        {
        }

        /// <summary>
        /// The unregister message type empty method.
        /// </summary>
        /// <param name="recipient">
        /// The recipient.
        /// </param>
        /// <typeparam name="TMessage">
        /// The type of unregister message.
        /// </typeparam>
        public void UnregisterMessageType<TMessage>(object recipient)
        {
        }

        #endregion
    }
}
