/*
 * Implements a bounded queue for concurrent use that drops its oldest items once more than Limit
 * have been added. It is backed by a ConcurrentQueue and a separate counter updated with
 * Interlocked.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace CytaLin.Models.Logger.Helper
{
  public class FixedSizeQueue<T> : IReadOnlyCollection<T>
  {
    private readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();

    private int _count;
    public int Limit { get; private set; }

    public FixedSizeQueue(int limit)
    {
      this.Limit = limit;
    }

    /// <summary>
    /// After enqueuing, a compare-and-swap loop clamps the counter to Limit, so each thread
    /// dequeues only the excess it measured. For example, with a Limit of 50 a count of 51 becomes
    /// 50 and one oldest item is removed.
    /// </summary>
    public void Enqueue(T obj)
    {
      this._queue.Enqueue(obj);
      Interlocked.Increment(ref this._count);

      // Calculate the number of items to be removed by this thread in a thread safe manner
      int currentCount;
      int countAfterDequeue;
      do
      {
        currentCount = this._count;
        countAfterDequeue = System.Math.Min(currentCount, this.Limit);
      }
      while (currentCount != Interlocked.CompareExchange(ref this._count, countAfterDequeue, currentCount));

      T overflow;
      while (currentCount > countAfterDequeue && this._queue.TryDequeue(out overflow))
      {
        currentCount--;
      }
    }

    public int Count
    {
      get { return this._count; }
    }

    public IEnumerator<T> GetEnumerator()
    {
      return _queue.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _queue.GetEnumerator();
    }
  }
}
