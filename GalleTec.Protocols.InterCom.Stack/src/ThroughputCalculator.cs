/*
 * Counts bytes into windows that close lazily: AddBytes and the Throughput getter both call Roll
 * under one lock, so a window ends at the first call once 1000 ms have passed, and its rate holds
 * until the next window closes.
 */
using System;

namespace GalleTec.Protocols.InterCom.Stack
{
    /// <summary>
    /// Counts bytes and reports them as bytes per second over the last completed window of about
    /// one second.
    /// </summary>
    internal class ThroughputCalculator
    {
        private const int WindowMilliseconds = 1000;

        private readonly object locker = new object();
        private int windowStart = Environment.TickCount;
        private long windowBytes;
        private int throughput;

        public int Throughput
        {
            get
            {
                lock (locker)
                {
                    Roll();
                    return throughput;
                }
            }
        }

        public void AddBytes(int count)
        {
            lock (locker)
            {
                Roll();
                windowBytes += count;
            }
        }

        public void Increment()
        {
            AddBytes(1);
        }

        private void Roll()
        {
            // Unchecked subtraction keeps elapsed right when TickCount wraps to negative.
            var elapsed = unchecked(Environment.TickCount - windowStart);
            if (elapsed < WindowMilliseconds)
                return;

            // Divides by the real elapsed time, which can be far over a second after a quiet
            // spell: 3000 bytes over 1500 ms gives 2000.
            throughput = (int)(windowBytes * 1000 / elapsed);
            windowBytes = 0;
            windowStart = Environment.TickCount;
        }
    }
}
