/*
 * Runs one client TLS connection over TCP to the server port in SeamsInfo and hands the
 * authenticated stream to the base class's receive loop. ConnectAsync marks the client connected
 * and starts Run in the background. The task it returns completes once the TCP connect and TLS
 * authentication finish within ten seconds, and faults if they fail or time out. After that, Run
 * keeps reading telegrams until Disconnect clears IsConnected or an error ends the loop.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading.Tasks;
using GalleTec.Protocols.Seams.Core;
using GalleTec.Utility.Async;
using Utility.Logging;

namespace GalleTec.Protocols.Seams.Client
{
    public class SeamsClient : SeamsConnectionBase, IDisposable
    {
        private SslStream sslStream;
        private TcpClient tcpClient;

        public SeamsClient(ILogger logger) : base(logger)
        {
        }

        public IPAddress Address { get; private set; }

        public Task ConnectAsync(IPAddress address)
        {
            // Returns a completed task when already connected, even if an earlier connect attempt
            // has not finished yet.
            if (IsConnected)
                return Task.FromResult(0);
            
            Address = address;
            // Setting this before Run starts makes a second ConnectAsync call return at once, and
            // means RunAsync's loop condition already holds when the loop begins.
            IsConnected = true;
            var connectCompletion = new TaskCompletionSource<object>();
            Run(connectCompletion);
            return connectCompletion.Task;
        }

        public void Disconnect()
        {
            if (!IsConnected)
                return;

            // IsConnected is cleared before the stream is disposed. Run's catch can then tell a
            // deliberate disconnect from a failure, so the read error caused by closing the stream
            // is not logged.
            IsReady = false;
            IsConnected = false;
            sslStream?.Dispose();
            sslStream = null;
            tcpClient?.Close();
            tcpClient = null;
        }

        public void Dispose()
        {
            Disconnect();
        }

        /// <summary>
        /// Every exception is caught inside this async void method. The connect outcome reaches
        /// callers only through connectCompletion.
        /// </summary>
        private async void Run(TaskCompletionSource<object> connectCompletion)
        {
            try
            {
                await DoConnectAsync().WithTimeoutAsync(TimeSpan.FromSeconds(10));
                connectCompletion.TrySetResult(null);
            }
            catch (Exception ex)
            {
                Disconnect();
                connectCompletion.TrySetException(ex);
                return;
            }

            try
            {
                await RunAsync();
            }
            catch (Exception ex)
            {
                // When IsConnected is false, Disconnect already ran and caused this exception, so
                // it is swallowed.
                if (IsConnected)
                {
                    Logger.Error(ex, "Exception while handling SEAMS connection");
                    Disconnect();
                }
            }
        }

        private async Task DoConnectAsync()
        {
            tcpClient = new TcpClient();
            await tcpClient.ConnectAsync(Address, SeamsInfo.ServerPort).ConfigureAwait(false);
            Logger.Info("Connected to {0}", tcpClient.Client.RemoteEndPoint);

            sslStream = new SslStream(tcpClient.GetStream(), false, (sender, certificate, chain, errors) => true);
            await sslStream.AuthenticateAsClientAsync("Sea.ELM").ConfigureAwait(false);

            Logger.Info("Successfully authenticated SSL stream");
            IsReady = true;
            // Both the receive loop in RunAsync and SendTelegramAsync read and write through this
            // stream.
            SetStream(sslStream);
        }
    }
}
