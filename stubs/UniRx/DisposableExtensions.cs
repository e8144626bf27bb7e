// Stand-in for UniRx (not served by NuGet here): AddTo, tying a subscription to a list or to a component's life.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container)
            where T : IDisposable
        {
            if (disposable == null)
            {
                throw new ArgumentNullException(nameof(disposable));
            }
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }
            container.Add(disposable);
            return disposable;
        }

        // Disposed when the component's GameObject is destroyed (as UniRx does, through OnDestroy),
        // or when the component itself is; at once if it is already gone.
        public static T AddTo<T>(this T disposable, Component gameObjectComponent)
            where T : IDisposable
        {
            if (disposable == null)
            {
                throw new ArgumentNullException(nameof(disposable));
            }
            if (gameObjectComponent == null || gameObjectComponent.gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var once = new DisposeOnce(disposable);
            DestroyWatch.Add(gameObjectComponent.gameObject, once);
            // UniRx ties the subscription only to the GameObject. Here the component's own
            // destruction disposes it too. Both watches share one DisposeOnce, so whichever
            // destruction comes second finds nothing left to dispose.
            DestroyWatch.Add(gameObjectComponent, once);
            return disposable;
        }

        private sealed class DisposeOnce
        {
            private IDisposable disposable;

            public DisposeOnce(IDisposable disposable)
            {
                this.disposable = disposable;
            }

            public void Dispose()
            {
                IDisposable d = disposable;
                disposable = null;
                d?.Dispose();
            }
        }

        // Per destroyable object, the disposables to dispose when it is destroyed: one hook on Object.DestroyedInternal each.
        private static class DestroyWatch
        {
            private static readonly ConditionalWeakTable<UnityEngine.Object, List<DisposeOnce>> Watched =
                new ConditionalWeakTable<UnityEngine.Object, List<DisposeOnce>>();

            public static void Add(UnityEngine.Object target, DisposeOnce entry)
            {
                if (!Watched.TryGetValue(target, out List<DisposeOnce> list))
                {
                    list = new List<DisposeOnce>();
                    Watched.Add(target, list);
                    target.DestroyedInternal += () => DisposeAll(target);
                }
                list.Add(entry);
            }

            private static void DisposeAll(UnityEngine.Object target)
            {
                if (!Watched.TryGetValue(target, out List<DisposeOnce> list))
                {
                    return;
                }
                Watched.Remove(target);
                foreach (DisposeOnce entry in list)
                {
                    try
                    {
                        entry.Dispose();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
