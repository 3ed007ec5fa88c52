/*
 * A minimal queue whose enqueue and dequeue take the same lock, so items can be added on one
 * thread and drained on another.
 */
using System.Collections.Generic;

namespace Consolation {

    internal class ConcurrentQueue<T> {
        readonly Queue<T> queue = new Queue<T>();
        readonly object queueLock = new object();

        public void Enqueue(T item) {
            lock(queueLock) {
                queue.Enqueue(item);
            }
        }

        public bool TryDequeue(out T result) {
            lock(queueLock) {
                // The count check and the Dequeue share one lock, so no other caller can empty the
                // queue between them.
                if(queue.Count == 0) {
                    result = default;
                    return false;
                } else {
                    result = queue.Dequeue();
                    return true;
                }
            }
        }
    }
}
