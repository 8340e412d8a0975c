using GalleTec.Protocols.Seams.Core;
using GalleTec.Protocols.Seams.Core.Command;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Response;
using Xunit;

namespace GalleTec.Tests.Seams;

public class TelegramSerializerTests
{
    private static byte[] Write(params TelegramBase[] telegrams)
    {
        var output = new MemoryStream();
        var serializer = new TelegramSerializer();
        foreach (var telegram in telegrams)
            serializer.Serialize(output, telegram);
        return output.ToArray();
    }

    private static T Read<T>(byte[] bytes) where T : TelegramBase =>
        (T) new TelegramSerializer().Deserialize(new MemoryStream(bytes));

    [Fact]
    public void JobTransfer_IsFramedAsCodeLengthPayload_AndReadsBack()
    {
        var command = new JobTransferCommand { IgnoreJobNumber = true, CollectEvents = true, ValidationDistance = 300, BlockData = new byte[] { 1, 2, 3 } };
        command.JobIdentifier.MediumCode = 0x012345;
        command.JobIdentifier.JobNumber = 7;
        command.StartDate.Value = new DateTime(2024, 2, 29, 13, 0, 0);

        var bytes = Write(command);

        Assert.Equal(new byte[] { 0x20, 17, 0, 0x45, 0x23, 0x01, 7, 0, 0x05, 0x2C, 0x01, 24, 2, 29, 0, 0, 0, 1, 2, 3 }, bytes);
        var back = Read<JobTransferCommand>(bytes);
        Assert.Equal(command.JobIdentifier, back.JobIdentifier);
        Assert.Equal((true, false, true, false, (ushort) 300), (back.IgnoreJobNumber, back.HasCommunication, back.CollectEvents, back.CollectBatteryStatus, back.ValidationDistance));
        Assert.Equal(new DateTime(2024, 2, 29), back.StartDate.Value);
        Assert.Null(back.EndDate.Value);
        Assert.Equal(new byte[] { 1, 2, 3 }, back.BlockData);

        var response = new JobTransferResponse { StatusCode = StatusCode.BadParameter, ElmSyncId = 0x0102, JobIdentifier = { MediumCode = 99, JobNumber = 1 } };
        var answer = Read<JobTransferResponse>(Write(response));
        Assert.Equal((StatusCode.InvalidLockingPlanCompany, (ushort) 0x0102, response.JobIdentifier), (answer.StatusCode, answer.ElmSyncId, answer.JobIdentifier));
    }

    [Fact]
    public void KillMedia_SendsRunsAsRanges_AndReadsBackEveryCode()
    {
        var command = new KillMediaCommand();
        command.AddMediumCodes(new uint[] { 5, 6, 7, 9, 101001 });

        var bytes = Write(command);

        Assert.Equal(new byte[] { 0x24, 12, 0, 5, 0, 0x80, 7, 0, 0, 9, 0, 0, 0x89, 0x8A, 0x01 }, bytes);
        Assert.Equal(new uint[] { 5, 6, 7, 9, 101001 }, Read<KillMediaCommand>(bytes).GetMediumCodes());
    }

    [Fact]
    public void EventRecords_KeepEachPackedFieldApart()
    {
        var command = new EventsCommand();
        var first = new EventsCommand.Event { DateTime = new DateTime(2023, 11, 30, 23, 59, 0), Result = 31, MediumCode = 100000, TypeCode = 7, EventType = 15, LockCode = 0xBEEF };
        command.Events.Add(first);
        command.Events.Add(new EventsCommand.Event { DateTime = new DateTime(2001, 1, 1), MediumCode = 1 });

        var back = Read<EventsCommand>(Write(command));

        Assert.Equal(2, back.Events.Count);
        var e = back.Events[0];
        Assert.Equal((first.DateTime, (byte) 31, 100000u, (byte) 7, (byte) 15, (ushort) 0xBEEF), (e.DateTime, e.Result, e.MediumCode, e.TypeCode, e.EventType, e.LockCode));
        Assert.Equal((new DateTime(2001, 1, 1), 1u, (byte) 0), (back.Events[1].DateTime, back.Events[1].MediumCode, back.Events[1].Result));
    }

    [Fact]
    public void Deserialize_SkipsUnknownCodes_AndRejectsBadPayloads()
    {
        var stream = new MemoryStream(new byte[] { 0x7F, 2, 0, 0xAA, 0xBB }.Concat(Write(new AnnounceCommand())).ToArray());
        var serializer = new TelegramSerializer();
        Assert.Null(serializer.Deserialize(stream));
        Assert.IsType<AnnounceCommand>(serializer.Deserialize(stream));
        Assert.Throws<IOException>(() => serializer.Deserialize(stream));

        // A status byte too many for an announce response.
        Assert.Throws<IOException>(() => Read<AnnounceResponse>(new byte[] { 0x15, 2, 0, 0, 0 }));
    }
}
