using System;
using System.Collections.Concurrent;
using System.Threading;

namespace GalleTec.Utility.Core.Threading
{
    /// <summary>
    /// A bounded queue whose items one consumer thread hands to the consumer action in order.
    /// Enqueue throws InvalidOperationException when the queue is full.
    /// </summary>
    public class ProducerConsumerQueue<T>
    {
        private readonly Action<T> consumer;
        private readonly int capacity;
        private BlockingCollection<T> queue;
        private Thread thread;

        public ProducerConsumerQueue(Action<T> consumer, int capacity)
        {
            this.consumer = consumer ?? throw new ArgumentNullException(nameof(consumer));
            this.capacity = capacity;
            // BlockingCollection refuses a capacity below one. Items enqueued before StartConsumer
            // wait in the queue until a consumer runs.
            queue = new BlockingCollection<T>(capacity);
        }

        public void StartConsumer()
        {
            lock (this)
            {
                if (thread != null) return;
                // A collection marked complete never accepts items again, so a restart after
                // StopConsumer needs a new one.
                if (queue.IsAddingCompleted) queue = new BlockingCollection<T>(capacity);
                var current = queue;
                // The thread drains the collection captured above, so a later replacement of the
                // field leaves it on its own queue.
                thread = new Thread(() => Consume(current)) { IsBackground = true, Name = "ProducerConsumerQueue" };
                thread.Start();
            }
        }

        public void StopConsumer()
        {
            Thread stopping;
            lock (this)
            {
                stopping = thread;
                thread = null;
                // CompleteAdding lets the consumer finish the items already queued and then leave
                // its loop.
                queue.CompleteAdding();
            }
            // Join waits for that drain. It is skipped when the consumer action itself stops the
            // queue, because the thread would then wait for itself forever.
            if (stopping != null && stopping != Thread.CurrentThread) stopping.Join();
        }

        public void Enqueue(T item)
        {
            // TryAdd without a timeout does not wait, so a full queue fails at once rather than
            // blocking the producer.
            if (!queue.TryAdd(item))
            {
                throw new InvalidOperationException("The queue is full or stopped.");
            }
        }

        private void Consume(BlockingCollection<T> items)
        {
            foreach (var item in items.GetConsumingEnumerable())
            {
                consumer(item);
            }
        }
    }
}
