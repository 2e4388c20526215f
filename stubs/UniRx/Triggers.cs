// Stand-in for UniRx: the triggers (UniRx.Triggers), components that turn an object's Update,
// pointer presses and destruction into observables.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        /// <summary>Fires in each Update of the component's game object.</summary>
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            var go = component.gameObject;
            var trigger = go.GetComponent<ObservableUpdateTrigger>() ?? go.AddComponent<ObservableUpdateTrigger>();
            return trigger.Updated;
        }
    }

    internal class ObservableUpdateTrigger : MonoBehaviour
    {
        public readonly Subject<Unit> Updated = new Subject<Unit>();

        private void Update() => Updated.OnNext(Unit.Default);
    }

    public class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        private readonly Subject<PointerEventData> _onPointerDown = new Subject<PointerEventData>();

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) => _onPointerDown.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerDownAsObservable() => _onPointerDown;
    }

    public class ObservablePointerUpTrigger : MonoBehaviour, IPointerUpHandler
    {
        private readonly Subject<PointerEventData> _onPointerUp = new Subject<PointerEventData>();

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData) => _onPointerUp.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerUpAsObservable() => _onPointerUp;
    }

    /// <summary>Disposes what was added to it when its game object is destroyed.</summary>
    internal class ObservableDestroyTrigger : MonoBehaviour
    {
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>Ties the disposable to the component's game object; disposes it at once if that is gone.</summary>
        public static ObservableDestroyTrigger Add(Component component, IDisposable disposable)
        {
            if (component == null)
            {
                disposable.Dispose();
                return null;
            }
            var go = component.gameObject;
            var trigger = go.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null) trigger = go.AddComponent<ObservableDestroyTrigger>();
            trigger._disposables.Add(disposable);
            return trigger;
        }

        public void Remove(IDisposable disposable) => _disposables.Remove(disposable);

        private void OnDestroy()
        {
            var disposables = _disposables.ToArray();
            _disposables.Clear();
            foreach (var disposable in disposables) disposable.Dispose();
        }
    }
}
