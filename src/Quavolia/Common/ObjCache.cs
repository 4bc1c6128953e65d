using System.Collections.Generic;

namespace Quavolia.Common
{
    /// <summary>
    /// A pool of at most capacity objects, so that short-lived objects can be reused instead of
    /// allocated again. Objects come back as they were returned; callers reset them. Not thread
    /// safe.
    /// </summary>
    public class ObjCache<T> where T : class
    {
        private readonly int capacity;
        private readonly Stack<T> objects;

        public ObjCache(int capacity)
        {
            this.capacity = capacity;
            objects = new Stack<T>(capacity);
        }

        /// <summary>
        /// Takes a pooled object, or returns null when the pool is empty.
        /// </summary>
        public T GetObject()
        {
            return objects.Count > 0 ? objects.Pop() : null;
        }

        /// <summary>
        /// Keeps the object for a later GetObject while there is room; otherwise it is dropped.
        /// </summary>
        public void AddObject(T obj)
        {
            if (obj != null && objects.Count < capacity)
            {
                objects.Push(obj);
            }
        }
    }
}
