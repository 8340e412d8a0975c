/*
 * The result of an async lock attempt; HasLock reports success, and the result is disposable.
 */
using System;

namespace ObroRio.OssAccess.Core.Utility.Async
{
    public interface IAsyncLockResult : IDisposable
    {
        bool HasLock { get; }
    }
}
