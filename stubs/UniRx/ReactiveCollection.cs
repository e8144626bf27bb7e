// Stand-in for UniRx (not served by NuGet here): ReactiveCollection<T> and its events, built on System.Reactive.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace UniRx
{
    public struct CollectionAddEvent<T> : IEquatable<CollectionAddEvent<T>>
    {
        public int Index { get; private set; }
        public T Value { get; private set; }

        public CollectionAddEvent(int index, T value)
            : this()
        {
            Index = index;
            Value = value;
        }

        public bool Equals(CollectionAddEvent<T> other)
        {
            return Index == other.Index && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is CollectionAddEvent<T> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Index.GetHashCode() ^ EqualityComparer<T>.Default.GetHashCode(Value) << 2;
        }

        public override string ToString()
        {
            return string.Format("Index:{0} Value:{1}", Index, Value);
        }
    }

    public struct CollectionRemoveEvent<T> : IEquatable<CollectionRemoveEvent<T>>
    {
        public int Index { get; private set; }
        public T Value { get; private set; }

        public CollectionRemoveEvent(int index, T value)
            : this()
        {
            Index = index;
            Value = value;
        }

        public bool Equals(CollectionRemoveEvent<T> other)
        {
            return Index == other.Index && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is CollectionRemoveEvent<T> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Index.GetHashCode() ^ EqualityComparer<T>.Default.GetHashCode(Value) << 2;
        }

        public override string ToString()
        {
            return string.Format("Index:{0} Value:{1}", Index, Value);
        }
    }

    // A list that tells its observers of every add and remove, and of the count changing.
    // Clear tells only the count (UniRx reports it as a reset, not as removes).
    [Serializable]
    public class ReactiveCollection<T> : Collection<T>, IDisposable
    {
        [NonSerialized]
        private bool isDisposed;

        [NonSerialized]
        private Subject<CollectionAddEvent<T>> collectionAdd;

        [NonSerialized]
        private Subject<CollectionRemoveEvent<T>> collectionRemove;

        [NonSerialized]
        private Subject<int> countChanged;

        public ReactiveCollection()
        {
        }

        public ReactiveCollection(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }
            foreach (T item in collection)
            {
                Add(item);
            }
        }

        protected override void ClearItems()
        {
            int beforeCount = Count;
            base.ClearItems();
            if (beforeCount > 0)
            {
                countChanged?.OnNext(Count);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            collectionAdd?.OnNext(new CollectionAddEvent<T>(index, item));
            countChanged?.OnNext(Count);
        }

        /// <summary>
        /// Setting an item by index goes through Collection&lt;T&gt;.SetItem and raises no event
        /// here, whereas UniRx reports it as a replace.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            T oldItem = this[index];
            base.RemoveItem(index);
            collectionRemove?.OnNext(new CollectionRemoveEvent<T>(index, oldItem));
            countChanged?.OnNext(Count);
        }

        public IObservable<CollectionAddEvent<T>> ObserveAdd()
        {
            if (isDisposed)
            {
                return Observable.Empty<CollectionAddEvent<T>>();
            }
            return collectionAdd ?? (collectionAdd = new Subject<CollectionAddEvent<T>>());
        }

        public IObservable<CollectionRemoveEvent<T>> ObserveRemove()
        {
            if (isDisposed)
            {
                return Observable.Empty<CollectionRemoveEvent<T>>();
            }
            return collectionRemove ?? (collectionRemove = new Subject<CollectionRemoveEvent<T>>());
        }

        public IObservable<int> ObserveCountChanged(bool notifyCurrentCount = false)
        {
            if (isDisposed)
            {
                return Observable.Empty<int>();
            }
            Subject<int> subject = countChanged ?? (countChanged = new Subject<int>());
            if (notifyCurrentCount)
            {
                return Observable.Defer(() => subject.StartWith(Count));
            }
            return subject;
        }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            Subjects.Complete(ref collectionAdd);
            Subjects.Complete(ref collectionRemove);
            Subjects.Complete(ref countChanged);
        }
    }
}
