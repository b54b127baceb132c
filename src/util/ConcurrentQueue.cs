/*
 * Wraps a Queue behind one lock so that each single operation is atomic across threads. A Count
 * check followed by Dequeue takes the lock twice, so another thread can act in between. Peek or
 * Dequeue on an empty queue throws InvalidOperationException, as Queue does.
 */
using System.Collections.Generic;

namespace util
{
    class ConcurrentQueue<T>
    {
        private System.Collections.Generic.Queue<T> queue;

        /// <summary>
        /// Every member locks this same object.
        /// </summary>
        private readonly object syncLock = new object();
        public ConcurrentQueue()
        {
            queue = new System.Collections.Generic.Queue<T>();
        }


        public int Count
        {
            get
            {
                lock (syncLock)
                    return queue.Count;
            }
        }

        public T Peek()
        {
            lock (syncLock)
                return queue.Peek();
        }

        public void Enqueue(T obj)
        {
            lock (syncLock)
                queue.Enqueue(obj);
        }

        public T Dequeue()
        {
            lock (syncLock)
                return queue.Dequeue();
        }

        public void Clear()
        {
            lock (syncLock)
                queue.Clear();
        }

        public T[] CopyToArray()
        {
            lock (syncLock)
            {
                // Returns a snapshot in dequeue order, or an empty array when nothing is queued.
                if (queue.Count == 0)
                    return new T[0];

                T[] copy = new T[queue.Count];
                queue.CopyTo(copy, 0);
                return copy;
            }
        }

        public static ConcurrentQueue<T> InitFromArray(IEnumerable<T> initValues)
        {
            ConcurrentQueue<T> n_queue = new ConcurrentQueue<T>();
            // Null input gives an empty queue rather than an exception.
            if (initValues == null)
                return n_queue;
            foreach (T item in initValues)
            {
                n_queue.Enqueue(item);
            }
            return n_queue;
        }
    }
}
