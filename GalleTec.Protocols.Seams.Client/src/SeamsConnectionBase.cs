/*
 * Exchanges telegrams over a stream and routes received ones to handlers keyed by command code.
 * Sends are serialized under an async lock so writes do not interleave. Command telegrams go to
 * lasting handlers registered by type. Response telegrams go to one-shot handlers that
 * SendCommandAndAwaitResponseAsync installs and HandleTelegram removes when the response arrives.
 * Only one request per response code can wait at a time, because a newer request fails the older
 * one. When the loop ends, every waiting request fails with IOException. Subclasses must call
 * SetStream before RunAsync or any send.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using GalleTec.Protocols.Seams.Core;
using GalleTec.Protocols.Seams.Core.Command;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Response;
using GalleTec.Utility.Async;
using GalleTec.Utility.Core.Collections;
using Utility.Logging;

namespace GalleTec.Protocols.Seams.Client
{
    public class SeamsConnectionBase
    {
        protected readonly ILogger Logger;
        /// <summary>
        /// Holds one handler per command code, shared by command handlers and response handlers.
        /// </summary>
        private readonly ConcurrentDictionary<CommandCode, ITelegramHandler> telegramHandlers = new ConcurrentDictionary<CommandCode, ITelegramHandler>();
        private readonly AsyncLock sendLock = new AsyncLock();
        /// <summary>
        /// Maps a response code to a callback that fails the request awaiting it. It is used when a
        /// newer request supersedes that request or when the receive loop ends.
        /// </summary>
        private readonly ConcurrentDictionary<CommandCode, Action<Exception>> pendingResponses = new ConcurrentDictionary<CommandCode, Action<Exception>>();
        
        private bool isReady;
        private Stream stream;

        protected SeamsConnectionBase(ILogger logger)
        {
            Logger = logger;
        }

        public event EventHandler IsReadyChanged;

        public bool IsReady
        {
            get { return isReady; }
            // The event is raised only on an actual change, so setting the same value twice
            // notifies once.
            protected set
            {
                if (isReady == value)
                    return;

                isReady = value;
                RaiseIsReadyChanged();
            }
        }

        protected bool IsConnected { get; set; }

        protected virtual void RaiseIsReadyChanged()
        {
            IsReadyChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void SetStream(Stream newStream)
        {
            stream = newStream;
        }

        /// <summary>
        /// IsConnected is checked only between telegrams. The blocking Deserialize runs on a thread
        /// pool thread, so the loop ends only after that call returns or throws.
        /// </summary>
        protected async Task RunAsync()
        {
            var serializer = new TelegramSerializer();
            try
            {
                while (IsConnected)
                {
                    var telegram = await Task.Run(() => serializer.Deserialize(stream));
                    HandleTelegram(telegram);
                }
            }
            finally
            {
                // Runs on both normal and exceptional exit so no awaiter hangs. Entries are left
                // here for each request's own finally to remove.
                foreach (var pending in pendingResponses.Values)
                    pending(new IOException("Connection closed before a response was received"));
            }
        }

        public void RegisterCommandHandler<T>(Action<T> commandHandler)
            where T : CommandBase, new()
        {
            // The instance exists only to read its CommandCode. Registering replaces any handler
            // already stored for that code.
            var telegram = new T();
            telegramHandlers[telegram.CommandCode] = new CommandHandler<T>(commandHandler);
        }

        public bool UnregisterCommandHandler<T>(Action<T> commandHandler)
            where T : CommandBase, new()
        {
            // Removal succeeds only if the stored handler wraps an equal delegate, meaning the
            // same method and target. It returns false if another handler has replaced it.
            var handler = new CommandHandler<T>(commandHandler);
            var telegram = new T();
            ITelegramHandler current;
            return telegramHandlers.TryGetValue(telegram.CommandCode, out current) &&
                   current.Equals(handler) &&
                   telegramHandlers.TryRemove(telegram.CommandCode, out current);
        }

        public async Task SendTelegramAsync(TelegramBase telegram)
        {
            if (!IsReady)
                throw new IOException("Connection is not ready to send a telegram");

            // Serialize and flush happen together under the lock, so concurrent senders cannot
            // interleave bytes on the stream.
            using (await sendLock.LockAsync())
            {
                var serializer = new TelegramSerializer();
                await Task.Run(() => serializer.Serialize(stream, telegram));
                await stream.FlushAsync();
            }
        }

        public async Task<T> SendCommandAndAwaitResponseAsync<T>(CommandBase command)
            where T : ResponseBase, new()
        {
            var tcs = new TaskCompletionSource<T>();
            var responseTelegram = new T();
            Action<Exception> fail = ex => tcs.TrySetException(ex);
            // If another request already waits on this response code, that request is failed with
            // IOException and this one takes its place.
            pendingResponses.AddOrUpdate(responseTelegram.CommandCode, fail, (key, previous) =>
            {
                previous(new IOException("Another request is awaiting the same response"));
                return fail;
            });
            // This overwrites any handler for the code, so a response goes to the newest request.
            // HandleTelegram removes the handler on arrival, which makes it run once.
            telegramHandlers[responseTelegram.CommandCode] = new TelegramHandler(response =>
            {
                try
                {
                    // The cast throws if the received telegram is not a T, and that exception
                    // faults the task instead of the handler.
                    tcs.TrySetResult((T) response);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });

            // The finally uses the key/value pair Remove, so the entry is deleted only if it still
            // holds this request's fail delegate. A newer request that replaced it keeps its own
            // entry.
            try
            {
                await SendTelegramAsync(command);

                // There is no timeout here. The task ends on a response, on a superseding request,
                // or when the receive loop ends.
                return await tcs.Task;
            }
            finally
            {
                ((ICollection<KeyValuePair<CommandCode, Action<Exception>>>) pendingResponses).Remove(
                    new KeyValuePair<CommandCode, Action<Exception>>(responseTelegram.CommandCode, fail));
            }
        }

        private void HandleTelegram(TelegramBase telegram)
        {
            // A null from the serializer is logged and skipped rather than ending the receive
            // loop.
            if (telegram == null)
            {
                Logger.Warn("Received unknown telegram");
                return;
            }

            ITelegramHandler handler;
            // Command handlers stay registered. Any other telegram is treated as a response and
            // its handler is removed, so it runs only once.
            if (telegram is CommandBase)
                handler = telegramHandlers.GetValueOrDefault(telegram.CommandCode);
            else
                telegramHandlers.TryRemove(telegram.CommandCode, out handler);

            if (handler == null)
            {
                Logger.Warn("No handler found for {0}", telegram);
                return;
            }

            // Handler exceptions are logged here, so a failing handler does not stop the receive
            // loop.
            try
            {
                handler.Execute(telegram);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Couldn't handle {0}", telegram);
            }
        }

        private interface ITelegramHandler
        {
            void Execute(TelegramBase telegram);
        }

        private class TelegramHandler : ITelegramHandler
        {
            private readonly Action<TelegramBase> handler;

            public TelegramHandler(Action<TelegramBase> handler)
            {
                this.handler = handler;
            }

            public void Execute(TelegramBase telegram)
            {
                handler.Invoke(telegram);
            }

            /// <summary>
            /// Equality compares the wrapped delegates, which lets UnregisterCommandHandler match a
            /// newly built wrapper.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as TelegramHandler;
                return other != null && handler.Equals(other.handler);
            }

            public override int GetHashCode()
            {
                return handler.GetHashCode();
            }
        }

        private class CommandHandler<T> : ITelegramHandler
            where T : CommandBase
        {
            private readonly Action<T> handler;

            public CommandHandler(Action<T> handler)
            {
                this.handler = handler;
            }

            public void Execute(TelegramBase telegram)
            {
                // The cast holds because registration keys the handler by T's own CommandCode.
                handler.Invoke((T) telegram);
            }

            public override bool Equals(object obj)
            {
                var other = obj as CommandHandler<T>;
                return other != null && handler.Equals(other.handler);
            }

            public override int GetHashCode()
            {
                return handler.GetHashCode();
            }
        }
    }
}
