// Stand-in for Unity.Collections.NativeList: a growable list whose copies share one managed list until disposed.
using System.Collections.Generic;

namespace Unity.Collections
{
    public struct NativeList<T> where T : struct
    {
        List<T> items;

        public NativeList(int initialCapacity, Allocator allocator)
        {
            items = new List<T>(initialCapacity);
        }

        public bool IsCreated => items != null;

        public int Length => items.Count;

        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public void Add(in T value)
        {
            items.Add(value);
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// Copies the items, so writes to the result never reach the list; Unity's AsArray returns
        /// a view on the list's own memory.
        /// </summary>
        public NativeArray<T> AsArray()
        {
            return new NativeArray<T>(items.ToArray(), Allocator.Persistent);
        }

        public void RemoveRange(int index, int count)
        {
            items.RemoveRange(index, count);
        }

        public void Dispose()
        {
            items = null;
        }

        public List<T>.Enumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
