// Stand-in for UniRx (not served by NuGet here): ReactiveDictionary<TKey, TValue> and its events, built on System.Reactive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace UniRx
{
    public struct DictionaryAddEvent<TKey, TValue> : IEquatable<DictionaryAddEvent<TKey, TValue>>
    {
        public TKey Key { get; private set; }
        public TValue Value { get; private set; }

        public DictionaryAddEvent(TKey key, TValue value)
            : this()
        {
            Key = key;
            Value = value;
        }

        public bool Equals(DictionaryAddEvent<TKey, TValue> other)
        {
            return EqualityComparer<TKey>.Default.Equals(Key, other.Key) && EqualityComparer<TValue>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is DictionaryAddEvent<TKey, TValue> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<TKey>.Default.GetHashCode(Key) ^ EqualityComparer<TValue>.Default.GetHashCode(Value) << 2;
        }

        public override string ToString()
        {
            return string.Format("Key:{0} Value:{1}", Key, Value);
        }
    }

    public struct DictionaryRemoveEvent<TKey, TValue> : IEquatable<DictionaryRemoveEvent<TKey, TValue>>
    {
        public TKey Key { get; private set; }
        public TValue Value { get; private set; }

        public DictionaryRemoveEvent(TKey key, TValue value)
            : this()
        {
            Key = key;
            Value = value;
        }

        public bool Equals(DictionaryRemoveEvent<TKey, TValue> other)
        {
            return EqualityComparer<TKey>.Default.Equals(Key, other.Key) && EqualityComparer<TValue>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is DictionaryRemoveEvent<TKey, TValue> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<TKey>.Default.GetHashCode(Key) ^ EqualityComparer<TValue>.Default.GetHashCode(Value) << 2;
        }

        public override string ToString()
        {
            return string.Format("Key:{0} Value:{1}", Key, Value);
        }
    }

    // A dictionary that tells its observers of every key added and removed.
    // Setting the value of a key already there is a replace (no add); Clear tells nothing of removes (UniRx reports a reset).
    public class ReactiveDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDisposable
    {
        private readonly Dictionary<TKey, TValue> inner;

        private bool isDisposed;
        private Subject<DictionaryAddEvent<TKey, TValue>> dictionaryAdd;
        private Subject<DictionaryRemoveEvent<TKey, TValue>> dictionaryRemove;

        public ReactiveDictionary()
        {
            inner = new Dictionary<TKey, TValue>();
        }

        public ReactiveDictionary(IEqualityComparer<TKey> comparer)
        {
            inner = new Dictionary<TKey, TValue>(comparer);
        }

        public ReactiveDictionary(Dictionary<TKey, TValue> innerDictionary)
        {
            inner = innerDictionary;
        }

        public TValue this[TKey key]
        {
            get { return inner[key]; }
            set
            {
                bool replacing = inner.ContainsKey(key);
                inner[key] = value;
                // Overwriting an existing key raises no event here. UniRx instead sends a
                // DictionaryReplaceEvent, carrying the key with its old and new value, to
                // ObserveReplace.
                if (!replacing)
                {
                    dictionaryAdd?.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
                }
            }
        }

        public int Count
        {
            get { return inner.Count; }
        }

        public Dictionary<TKey, TValue>.KeyCollection Keys
        {
            get { return inner.Keys; }
        }

        public Dictionary<TKey, TValue>.ValueCollection Values
        {
            get { return inner.Values; }
        }

        /// <summary>
        /// UniRx's Add and Remove also push the new Count to ObserveCountChanged. Here only the add
        /// or remove event is sent.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            inner.Add(key, value);
            dictionaryAdd?.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
        }

        /// <summary>
        /// UniRx's Clear signals ObserveReset and, if anything was removed, the new count. This
        /// Clear empties the dictionary with no notification at all.
        /// </summary>
        public void Clear()
        {
            inner.Clear();
        }

        public bool Remove(TKey key)
        {
            if (inner.TryGetValue(key, out TValue oldValue))
            {
                bool removed = inner.Remove(key);
                if (removed)
                {
                    dictionaryRemove?.OnNext(new DictionaryRemoveEvent<TKey, TValue>(key, oldValue));
                }
                return removed;
            }
            return false;
        }

        public bool ContainsKey(TKey key)
        {
            return inner.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return inner.TryGetValue(key, out value);
        }

        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        public IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd()
        {
            if (isDisposed)
            {
                return Observable.Empty<DictionaryAddEvent<TKey, TValue>>();
            }
            return dictionaryAdd ?? (dictionaryAdd = new Subject<DictionaryAddEvent<TKey, TValue>>());
        }

        public IObservable<DictionaryRemoveEvent<TKey, TValue>> ObserveRemove()
        {
            if (isDisposed)
            {
                return Observable.Empty<DictionaryRemoveEvent<TKey, TValue>>();
            }
            return dictionaryRemove ?? (dictionaryRemove = new Subject<DictionaryRemoveEvent<TKey, TValue>>());
        }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            Subjects.Complete(ref dictionaryAdd);
            Subjects.Complete(ref dictionaryRemove);
        }

        ICollection<TKey> IDictionary<TKey, TValue>.Keys
        {
            get { return inner.Keys; }
        }

        ICollection<TValue> IDictionary<TKey, TValue>.Values
        {
            get { return inner.Values; }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get { return false; }
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)inner).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)inner).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            if (inner.TryGetValue(item.Key, out TValue v) && EqualityComparer<TValue>.Default.Equals(v, item.Value))
            {
                return Remove(item.Key);
            }
            return false;
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return inner.GetEnumerator();
        }
    }
}
