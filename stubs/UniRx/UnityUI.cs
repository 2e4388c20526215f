// Stand-in for UniRx: the UI component extensions, a button's clicks and an input field's text.
using System;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        /// <summary>Each click; disposing removes the listener.</summary>
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return new AnonymousObservable<Unit>(observer =>
            {
                Action listener = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(listener);
                return new Disposable(() => button.onClick.RemoveListener(listener));
            });
        }

        /// <summary>The current text, then each change; disposing removes the listener.</summary>
        public static IObservable<string> OnValueChangedAsObservable(this InputField inputField)
        {
            return new AnonymousObservable<string>(observer =>
            {
                observer.OnNext(inputField.text);
                Action<string> listener = observer.OnNext;
                inputField.onValueChanged.AddListener(listener);
                return new Disposable(() => inputField.onValueChanged.RemoveListener(listener));
            });
        }
    }
}
