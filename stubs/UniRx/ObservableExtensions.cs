// Stand-in for UniRx (not served by NuGet here): Subscribe with a callback, handed to System.Reactive.
using System;

namespace UniRx
{
    public static class ObservableExtensions
    {
        // UniRx's Subscribe(source, onNext). System.Reactive declares the same method in namespace System, and
        // many scripts import both System and UniRx: the optional onError makes System.Reactive's exact overload
        // the better match there (no ambiguity), while scripts without `using System;` find this one. Both behave alike.
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError = null)
        {
            if (onError == null)
            {
                return System.ObservableExtensions.Subscribe(source, onNext);
            }
            return System.ObservableExtensions.Subscribe(source, onNext, onError);
        }
    }
}
