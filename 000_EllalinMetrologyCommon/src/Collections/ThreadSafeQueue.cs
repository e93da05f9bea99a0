using System;
using System.Collections.Generic;

namespace Ellalin.Metrology.Common.Collections
{
  /// <summary>
  /// A first-in first-out queue that several threads may use at once.
  /// </summary>
  public class ThreadSafeQueue<T>
  {
    private readonly Queue<T> queue = new Queue<T>();

    /// <summary>Number of queued items.</summary>
    public int Count
    {
      get
      {
        lock (this.queue)
        {
          return this.queue.Count;
        }
      }
    }

    /// <summary>
    /// Adds an item at the end.
    /// </summary>
    public void Enqueue(T item)
    {
      lock (this.queue)
      {
        this.queue.Enqueue(item);
      }
    }

    /// <summary>
    /// Takes the first item; false (and default(T)) when the queue is empty.
    /// </summary>
    public bool Dequeue(out T item)
    {
      lock (this.queue)
      {
        if (this.queue.Count == 0)
        {
          item = default(T);
          return false;
        }

        item = this.queue.Dequeue();
        return true;
      }
    }
  }
}
