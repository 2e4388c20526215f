// Stand-in for UniRx: ReactiveCollection, a list that tells of adds, removes, moves, clears and
// count changes, with its event types.
using System.Collections.ObjectModel;

namespace UniRx
{
    public readonly record struct CollectionAddEvent<T>(int Index, T Value);

    public readonly record struct CollectionRemoveEvent<T>(int Index, T Value);

    public readonly record struct CollectionMoveEvent<T>(int OldIndex, int NewIndex, T Value);

    /// <summary>Each event is raised after the list has changed.</summary>
    public class ReactiveCollection<T> : Collection<T>
    {
        /// <summary>
        /// Setting an item by index raises nothing here, unlike UniRx, which reports a replace.
        /// </summary>
        private readonly Subject<CollectionAddEvent<T>> _add = new Subject<CollectionAddEvent<T>>();
        private readonly Subject<CollectionRemoveEvent<T>> _remove = new Subject<CollectionRemoveEvent<T>>();
        private readonly Subject<CollectionMoveEvent<T>> _move = new Subject<CollectionMoveEvent<T>>();
        private readonly Subject<Unit> _reset = new Subject<Unit>();
        private readonly Subject<int> _countChanged = new Subject<int>();

        public void Move(int oldIndex, int newIndex)
        {
            var item = this[oldIndex];
            base.RemoveItem(oldIndex);
            base.InsertItem(newIndex, item);
            _move.OnNext(new CollectionMoveEvent<T>(oldIndex, newIndex, item));
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _add.OnNext(new CollectionAddEvent<T>(index, item));
            _countChanged.OnNext(Count);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            _remove.OnNext(new CollectionRemoveEvent<T>(index, item));
            _countChanged.OnNext(Count);
        }

        /// <summary>Clear raises the reset event, and a count change if there were items.</summary>
        protected override void ClearItems()
        {
            var hadItems = Count > 0;
            base.ClearItems();
            _reset.OnNext(Unit.Default);
            if (hadItems) _countChanged.OnNext(Count);
        }

        public IObservable<CollectionAddEvent<T>> ObserveAdd() => _add;
        public IObservable<CollectionRemoveEvent<T>> ObserveRemove() => _remove;
        public IObservable<CollectionMoveEvent<T>> ObserveMove() => _move;
        public IObservable<Unit> ObserveReset() => _reset;

        /// <summary>
        /// notifyCurrentCount is ignored in this stub; in UniRx, true sends the current count first
        /// to each subscriber.
        /// </summary>
        public IObservable<int> ObserveCountChanged(bool notifyCurrentCount = false) => _countChanged;
    }
}
