// Stand-in for UniRx: Subject and ReactiveProperty with its typed forms.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();

        public void OnNext(T value)
        {
            foreach (var observer in _observers.ToArray()) observer.OnNext(value);
        }

        public void OnError(Exception error)
        {
            var observers = _observers.ToArray();
            _observers.Clear();
            foreach (var observer in observers) observer.OnError(error);
        }

        public void OnCompleted()
        {
            var observers = _observers.ToArray();
            _observers.Clear();
            foreach (var observer in observers) observer.OnCompleted();
        }

        /// <summary>
        /// A subscriber added after OnCompleted or OnError is kept and gets later values in this
        /// stub, unlike UniRx, which at once passes it the stored completion or error.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            _observers.Add(observer);
            return new Disposable(() => _observers.Remove(observer));
        }
    }

    /// <summary>A value that tells its subscribers the current value, then each change.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        private readonly Subject<T> _changed = new Subject<T>();
        private T _value;

        public ReactiveProperty() { }

        public ReactiveProperty(T initialValue) => _value = initialValue;

        /// <summary>Setting an equal value raises nothing.</summary>
        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                _changed.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(_value);
            return _changed.Subscribe(observer);
        }
    }

    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty(float initialValue) : base(initialValue) { }
    }

    public class StringReactiveProperty : ReactiveProperty<string>
    {
        public StringReactiveProperty(string initialValue) : base(initialValue) { }
    }
}
