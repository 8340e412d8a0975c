/*
 * Tests for shared helpers: the logger extensions over NLog and Microsoft.Extensions.Logging, the
 * async lock, the single-thread synchronization context, task timeouts, and the bit and byte
 * converters used for telegrams. The logging tests replace the global NLog configuration with a
 * rule limited to one logger name and read their entries from a memory target.
 */
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Async;
using GalleTec.Utility.Core.Converter;
using GalleTec.Utility.Logging;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace GalleTec.Tests;

public class LoggerExtensionsTests
{
    [Fact]
    public void Log_FormatsWithExceptionOnlyWhenTheLevelIsEnabled()
    {
        var target = new MemoryTarget { Layout = "${level}|${message}|${exception:format=Message}" };
        var config = new LoggingConfiguration();
        config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, target, typeof(LoggerExtensionsTests).FullName);
        LogManager.Configuration = config;
        var logger = LogHelper.GetLogger<LoggerExtensionsTests>();

        logger.Warn(new InvalidOperationException("boom"), "port {0} failed", 7);
        // "{5}" with one argument cannot be formatted, so this line passes only if the Debug call,
        // which is below the Info rule, never formats its message.
        logger.Debug(new InvalidOperationException("quiet"), "{5}", 1);

        Assert.Equal(new[] { "Warn|port 7 failed|boom" }, target.Logs);
        Assert.Equal(typeof(LoggerExtensionsTests).FullName, logger.Name);
    }

    [Fact]
    public void CreateLogger_WritesToNLog()
    {
        var target = new MemoryTarget { Layout = "${level}|${logger}|${message}" };
        var config = new LoggingConfiguration();
        config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, target, typeof(AsyncHelperTests).FullName);
        LogManager.Configuration = config;

        // The Microsoft.Extensions.Logging extension is named in full; its named placeholder
        // {Port} takes 7, and the entry reaches NLog as Warn under the category's full type name.
        Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(LogHelper.CreateLogger<AsyncHelperTests>(), "port {Port} failed", 7);

        Assert.Equal(new[] { $"Warn|{typeof(AsyncHelperTests).FullName}|port 7 failed" }, target.Logs);
    }
}

public class AsyncHelperTests
{
    [Fact]
    public async Task AsyncLock_LetsOneHolderInAtATime()
    {
        var asyncLock = new AsyncLock();
        var first = await asyncLock.LockAsync();
        // The second request must stay pending while the first holder is undisposed; the 50 ms
        // delay gives it time to complete if it wrongly would.
        var second = asyncLock.LockAsync();
        await Task.Delay(50);
        Assert.False(second.IsCompleted);

        // Releasing the first holder lets the second in; the timeout turns a missed release into a
        // failure instead of a hung test.
        first.Dispose();
        (await second.WithTimeoutAsync(TimeSpan.FromSeconds(5))).Dispose();
    }

    [Fact]
    public void SingleThreadSynchronizationContext_RunEndsWhenDisposed()
    {
        var context = new SingleThreadSynchronizationContext();
        var ran = new List<int>();
        Exception failure = null;
        var thread = new Thread(() =>
        {
            try { context.RunOnCurrentThread(); }
            catch (Exception ex) { failure = ex; }
        });
        thread.Start();
        // Both posts are queued before Dispose, and they must run in posting order before
        // RunOnCurrentThread returns.
        context.Post(_ => ran.Add(1), null);
        context.Post(_ => ran.Add(2), null);

        context.Dispose();

        Assert.True(thread.Join(TimeSpan.FromSeconds(5)));
        Assert.Null(failure);
        Assert.Equal(new[] { 1, 2 }, ran);
    }

    [Fact]
    public async Task WithTimeoutAsync_ThrowsWhenTheTaskIsLate()
    {
        var never = new TaskCompletionSource<int>().Task;
        await Assert.ThrowsAsync<TimeoutException>(() => never.WithTimeoutAsync(TimeSpan.FromMilliseconds(20)));
        Assert.Equal(3, await Task.FromResult(3).WithTimeoutAsync(TimeSpan.FromSeconds(1)));
    }
}

public class TelegramConverterTests
{
    [Fact]
    public void BitFieldsWrittenByCommandWriter_ReadBackThroughReaderAndBitCopy()
    {
        // A packed date as the SEP telegrams carry it: day 5 bits, month 4 bits, year 7 bits.
        var writer = new CommandWriter();
        // The 5 + 4 + 7 bits fill exactly two bytes, the 16-bit value fills two more and the
        // checksum takes one, giving the five bytes checked below.
        writer.Write(31, 5);
        writer.Write(12, 4);
        writer.Write(24, 7);
        writer.Write(0xBEEF, 16);
        writer.WriteCheckSum();
        var data = writer.GetBinaryData();

        Assert.Equal(5, data.Length);
        Assert.Equal(31, data[0].GetBits(0, 5));
        // The month straddles the byte boundary: three of its bits sit at bits 5–7 of byte 0 and
        // the fourth at bit 0 of byte 1, which leaves bits 1–7 of byte 1 for the year.
        Assert.Equal(12, data[1].AppendBits(0, 1, data[0], 5, 3));
        Assert.Equal(24, data[1].GetBits(1, 7));
        Assert.Equal(0xBEEF, EndianBitConverter.Little.ToUInt16(data, 2));

        var reader = new CommandReader(data);
        Assert.True(reader.ValidateCheckSum());
        Assert.Equal(new[] { 31, 12, 24, 0xBEEF }, new[] { reader.ReadInt(5), reader.ReadInt(4), reader.ReadInt(7), reader.ReadInt(16) });

        // Flipping one bit of the stored value makes the checksum disagree.
        data[2] ^= 1;
        Assert.False(new CommandReader(data).ValidateCheckSum());
    }

    [Fact]
    public void EndianBitConverter_ThreeByteFieldsRoundTripInBothOrders()
    {
        var buffer = new byte[4];
        // Writing three bytes of 0x123456 from offset 1 in little-endian order gives 56 34 12 and
        // leaves byte 0 untouched.
        EndianBitConverter.Little.CopyBytes(0x123456u, 3, buffer, 1);
        Assert.Equal(new byte[] { 0, 0x56, 0x34, 0x12 }, buffer);
        Assert.Equal(0x123456u, EndianBitConverter.Little.ToUInt32(buffer, 1, 3));

        Assert.Equal(new byte[] { 0x12, 0x34, 0x56 }, EndianBitConverter.Big.GetBytes(0x123456, 3));
    }
}
