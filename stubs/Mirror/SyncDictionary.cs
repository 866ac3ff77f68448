// Stand-in for Mirror's SyncIDictionary and SyncDictionary: a real dictionary that raises Callback with the operation, key and item on every change.
using System.Collections;
using System.Collections.Generic;

namespace Mirror
{
    /// <summary>
    /// Changes here stay local, unlike Mirror, where each change is also recorded and sent to
    /// clients; only Callback reports them.
    /// </summary>
    public class SyncIDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        public enum Operation : byte
        {
            OP_ADD,
            OP_CLEAR,
            OP_REMOVE,
            OP_SET
        }

        public delegate void SyncDictionaryChanged(Operation op, TKey key, TValue item);

        readonly IDictionary<TKey, TValue> objects;

        public SyncIDictionary(IDictionary<TKey, TValue> objects)
        {
            this.objects = objects;
        }

        public event SyncDictionaryChanged Callback;

        public int Count => objects.Count;

        public TValue this[TKey key]
        {
            get => objects[key];
            set
            {
                Operation op = objects.ContainsKey(key) ? Operation.OP_SET : Operation.OP_ADD;
                objects[key] = value;
                Callback?.Invoke(op, key, value);
            }
        }

        public bool ContainsKey(TKey key) => objects.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => objects.TryGetValue(key, out value);

        public void Add(TKey key, TValue value)
        {
            objects.Add(key, value);
            Callback?.Invoke(Operation.OP_ADD, key, value);
        }

        public bool Remove(TKey key)
        {
            if (!objects.TryGetValue(key, out TValue item))
            {
                return false;
            }
            objects.Remove(key);
            Callback?.Invoke(Operation.OP_REMOVE, key, item);
            return true;
        }

        public void Clear()
        {
            objects.Clear();
            Callback?.Invoke(Operation.OP_CLEAR, default, default);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SyncDictionary<TKey, TValue> : SyncIDictionary<TKey, TValue>
    {
        public SyncDictionary() : base(new Dictionary<TKey, TValue>())
        {
        }
    }
}
