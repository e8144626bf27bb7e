// Stand-in for UniRx (not served by NuGet here): ReactiveProperty<T>, built on System.Reactive's Subject<T>.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx
{
    // A value that tells its observers when it changes. A new observer gets the current value at once,
    // then every change; setting an equal value tells nobody (SetValueAndForceNotify always tells).
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        [SerializeField]
        private T value;

        [NonSerialized]
        private Subject<T> changes;

        [NonSerialized]
        private bool isDisposed;

        public ReactiveProperty()
            : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                RaiseOnNext(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            RaiseOnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null)
            {
                throw new ArgumentNullException(nameof(observer));
            }
            if (isDisposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }

            observer.OnNext(value);
            if (changes == null)
            {
                changes = new Subject<T>();
            }

            // Like UniRx's observer list, an observer unsubscribed while a change is being told is not told it.
            var gate = new GatedObserver(observer);
            IDisposable inner = changes.Subscribe(gate);
            return Disposable.Create(() =>
            {
                gate.Close();
                inner.Dispose();
            });
        }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            Subject<T> subject = changes;
            changes = null;
            if (subject != null)
            {
                subject.OnCompleted();
                subject.Dispose();
            }
        }

        public override string ToString()
        {
            return value == null ? "(null)" : value.ToString();
        }

        private void RaiseOnNext(T newValue)
        {
            if (isDisposed)
            {
                return;
            }
            changes?.OnNext(newValue);
        }

        private sealed class GatedObserver : IObserver<T>
        {
            private readonly IObserver<T> observer;
            private bool closed;

            public GatedObserver(IObserver<T> observer)
            {
                this.observer = observer;
            }

            public void Close()
            {
                closed = true;
            }

            public void OnNext(T next)
            {
                if (!closed)
                {
                    observer.OnNext(next);
                }
            }

            public void OnError(Exception error)
            {
                if (!closed)
                {
                    observer.OnError(error);
                }
            }

            public void OnCompleted()
            {
                if (!closed)
                {
                    observer.OnCompleted();
                }
            }
        }
    }
}
