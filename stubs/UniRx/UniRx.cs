// Stand-in for the UniRx plugin: ReactiveProperty, ReactiveCollection and the operators the game
// calls, handing on to System.Reactive; AddTo disposes with a GameObject.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Subjects;
using UnityEngine;
using UnityEngine.Events;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>Gives the current value on subscribe, then only changes.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        private readonly Subject<T> changes = new Subject<T>();
        private T value;

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    this.value = value;
                    changes.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return changes.Subscribe(observer);
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty(int initialValue) : base(initialValue)
        {
        }
    }

    public interface IReadOnlyReactiveCollection<T> : IEnumerable<T>
    {
        IObservable<int> ObserveCountChanged();
    }

    public class ReactiveCollection<T> : Collection<T>, IReadOnlyReactiveCollection<T>
    {
        private readonly Subject<int> countChanged = new Subject<int>();

        public IObservable<int> ObserveCountChanged() => countChanged;

        /// <summary>
        /// Clear goes through ClearItems, which is not overridden, so this stub reports no count on
        /// Clear, while UniRx reports the count after clearing a non-empty collection.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            countChanged.OnNext(Count);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            countChanged.OnNext(Count);
        }
    }

    public static class Observable
    {
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        /// <summary>
        /// Take(1) ends quietly on an empty source, whereas UniRx's First reports an error.
        /// </summary>
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.Take(source, 1);

        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count, int skip) => Rx.Buffer(source, count, skip);

        public static IObservable<System.Reactive.Unit> AsObservable(this UnityEvent unityEvent) =>
            Rx.Create<System.Reactive.Unit>(observer =>
            {
                UnityAction call = () => observer.OnNext(System.Reactive.Unit.Default);
                unityEvent.AddListener(call);
                return () => unityEvent.RemoveListener(call);
            });

        /// <summary>Waits until the sequence completes.</summary>
        public static CustomYieldInstruction ToYieldInstruction<T>(this IObservable<T> source)
        {
            var finished = false;
            // An error just ends the wait here; UniRx's instruction rethrows it by default.
            source.Subscribe(_ => { }, _ => finished = true, () => finished = true);
            return new WaitUntil(() => finished);
        }

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            gameObject.disposables.Add(disposable);
            return disposable;
        }
    }
}
