// Stand-in for Unity.Collections.NativeArray: a fixed-length array whose copies share one managed buffer.
namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct
    {
        T[] items;

        public NativeArray(int length, Allocator allocator)
        {
            items = new T[length];
        }

        public NativeArray(T[] array, Allocator allocator)
        {
            items = (T[])array.Clone();
        }

        public bool IsCreated => items != null;

        public int Length => items == null ? 0 : items.Length;

        public void Dispose()
        {
            // Only this copy lets go of the buffer; other copies keep working, where Unity's
            // safety checks would throw.
            items = null;
        }

        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }
    }
}
