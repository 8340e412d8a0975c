using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Channels;
using GalleTec.Protocols.Seams.Client;
using GalleTec.Protocols.Seams.Core;
using GalleTec.Protocols.Seams.Core.Command;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Response;
using GalleTec.Utility.Async;
using Utility.Logging;
using Xunit;

namespace GalleTec.Tests.Seams;

// One class, so that its tests take the SEAMS port one after another.
public class SeamsClientTests
{
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);
    private static readonly ILogger Logger = new NLogLoggerFactory().GetLogger(typeof(SeamsClient));

    [Fact]
    public async Task Commands_GetTheirResponses_AndANegativeStatusReachesTheCaller()
    {
        using var elm = new LoopbackElm();
        using var client = new SeamsClient(Logger);
        await client.ConnectAsync(IPAddress.Loopback);
        Assert.True(client.IsReady);

        var status = await client.SendCommandAndAwaitResponseAsync<StatusResponse>(new StatusCommand { FacilityCode = 42, SystemCode = 3, Timestamp = DateTime.Now }).WithTimeoutAsync(Timeout);
        Assert.Equal((StatusCode.Success, AntennaStatus.Connected, "ELM-42-3"), (status.StatusCode, status.AntennaStatus, status.SerialNumber));

        var transfer = new JobTransferCommand { JobIdentifier = { MediumCode = 1234, JobNumber = 5 } };
        var transferred = await client.SendCommandAndAwaitResponseAsync<JobTransferResponse>(transfer).WithTimeoutAsync(Timeout);
        Assert.Equal((StatusCode.OK, (ushort) 1, transfer.JobIdentifier), (transferred.StatusCode, transferred.ElmSyncId, transferred.JobIdentifier));

        var deleted = await client.SendCommandAndAwaitResponseAsync<DeleteJobResponse>(new DeleteJobCommand { JobIdentifier = { MediumCode = 1234, JobNumber = 6 } }).WithTimeoutAsync(Timeout);
        Assert.Equal((StatusCode.NotAvailableOnDevice, (ushort) 1), (deleted.StatusCode, deleted.ElmSyncId));
    }

    [Fact]
    public async Task CommandFromTheDevice_ReachesTheRegisteredHandler_WhichAnswers()
    {
        using var elm = new LoopbackElm();
        using var client = new SeamsClient(Logger);
        client.RegisterCommandHandler<JobDoneCommand>(async command =>
            await client.SendTelegramAsync(new JobDoneResponse { StatusCode = StatusCode.Ok, ElmSyncId = command.ElmSyncId, JobIdentifier = { MediumCode = command.JobIdentifier.MediumCode, JobNumber = command.JobIdentifier.JobNumber } }));
        await client.ConnectAsync(IPAddress.Loopback);

        // The handler stays registered: every job the device reports gets its answer.
        foreach (var syncId in new ushort[] { 9, 10 })
        {
            await elm.PushAsync(new JobDoneCommand { JobState = JobState.Completed, Timestamp = new DateTime(2024, 5, 1, 8, 0, 0), ElmSyncId = syncId, JobIdentifier = { MediumCode = 77, JobNumber = syncId } });

            var answer = Assert.IsType<JobDoneResponse>(await elm.Unanswered.Reader.ReadAsync().AsTask().WithTimeoutAsync(Timeout));
            Assert.Equal((StatusCode.Ok, syncId, 77u, syncId), (answer.StatusCode, answer.ElmSyncId, answer.JobIdentifier.MediumCode, answer.JobIdentifier.JobNumber));
        }
    }

    [Fact]
    public async Task ConnectWithoutServer_FailsToTheCaller_AndLeavesTheClientNotReady()
    {
        using var client = new SeamsClient(Logger);

        await Assert.ThrowsAsync<SocketException>(() => client.ConnectAsync(IPAddress.Loopback));

        Assert.False(client.IsReady);
        await Assert.ThrowsAsync<IOException>(() => client.SendTelegramAsync(new AnnounceCommand()));
    }

    /// <summary>
    /// An ELM on this machine for the client: TLS with a self-made certificate on SEAMS's port,
    /// telegrams through the Core's own serializer, answers made from the jobs it was sent.
    /// </summary>
    private sealed class LoopbackElm : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, SeamsInfo.ServerPort);
        private readonly TaskCompletionSource<SslStream> connected = new TaskCompletionSource<SslStream>();
        private readonly HashSet<JobIdentifier> jobs = new HashSet<JobIdentifier>();
        private readonly TelegramSerializer writer = new TelegramSerializer();
        private ushort syncId;

        public LoopbackElm()
        {
            listener.Start();
            Task.Run(ServeAsync);
        }

        public Channel<TelegramBase> Unanswered { get; } = Channel.CreateUnbounded<TelegramBase>();

        public async Task PushAsync(TelegramBase telegram) => Send(await connected.Task.WithTimeoutAsync(Timeout), telegram);

        public void Dispose()
        {
            listener.Stop();
            connected.Task.ContinueWith(t => t.Result.Dispose(), TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        private async Task ServeAsync()
        {
            using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            using var made = new CertificateRequest("CN=Sea.ELM", key, HashAlgorithmName.SHA256).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            using var certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
            using var tcp = await listener.AcceptTcpClientAsync();
            var stream = new SslStream(tcp.GetStream());
            await stream.AuthenticateAsServerAsync(certificate);
            connected.SetResult(stream);

            var reader = new TelegramSerializer();
            try
            {
                while (true)
                {
                    var answer = Answer(reader.Deserialize(stream));
                    if (answer != null)
                        Send(stream, answer);
                }
            }
            catch (IOException)
            {
                // the client left
            }
        }

        private TelegramBase Answer(TelegramBase telegram)
        {
            switch (telegram)
            {
                case StatusCommand status:
                    return new StatusResponse { StatusCode = StatusCode.Ok, ElmSyncId = syncId, AntennaStatus = AntennaStatus.ConnectionOk, SerialNumber = $"ELM-{status.FacilityCode}-{status.SystemCode}", SoftwareVersion = "1.0" };
                case JobTransferCommand transfer:
                    jobs.Add(transfer.JobIdentifier);
                    return new JobTransferResponse { StatusCode = StatusCode.Ok, ElmSyncId = ++syncId, JobIdentifier = { MediumCode = transfer.JobIdentifier.MediumCode, JobNumber = transfer.JobIdentifier.JobNumber } };
                case DeleteJobCommand delete:
                    var found = jobs.Remove(delete.JobIdentifier);
                    return new DeleteJobResponse { StatusCode = found ? StatusCode.Ok : StatusCode.JobNotFound, ElmSyncId = found ? ++syncId : syncId, JobIdentifier = { MediumCode = delete.JobIdentifier.MediumCode, JobNumber = delete.JobIdentifier.JobNumber } };
                default:
                    Unanswered.Writer.TryWrite(telegram);
                    return null;
            }
        }

        private void Send(Stream stream, TelegramBase telegram)
        {
            lock (writer)
                writer.Serialize(stream, telegram);
        }
    }
}
