// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// Canvas and CanvasGroup): components hold their values; there is no layout pass and no drawing.
// The host clicks buttons, types into fields and presses on pointer handlers.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> _listeners = new List<Action>();
        public void AddListener(Action call) => _listeners.Add(call);
        public void RemoveListener(Action call) => _listeners.Remove(call);
        public void Invoke() => _listeners.ToArray().ForEach(l => l());
    }

    public class UnityEvent<T>
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => _listeners.Add(call);
        public void RemoveListener(Action<T> call) => _listeners.Remove(call);
        public void Invoke(T arg) => _listeners.ToArray().ForEach(l => l(arg));
    }

    internal static class ArrayExtensions
    {
        public static void ForEach<T>(this T[] items, Action<T> action) => Array.ForEach(items, action);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    /// <summary>
    /// This is a Component here, so it has no enabled flag, unlike Unity's CanvasGroup, which is a
    /// Behaviour.
    /// </summary>
    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }

        /// <summary>Takes the focus; the host types into fields by name, so nothing more is kept.</summary>
        public void Select() { }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : Selectable
    {
        private string _text = "";

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();

        public string text
        {
            get => _text;
            set
            {
                if (_text == value) return;
                _text = value ?? "";
                onValueChanged.Invoke(_text);
            }
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// The value is stored as given, unlike Unity's Slider, which clamps it to its range and
        /// raises onValueChanged.
        /// </summary>
        public float value { get; set; }
    }

    public class Shadow : Behaviour { }

    public class RectOffset
    {
        public int top;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class ScrollRect : Behaviour
    {
        public float horizontalNormalizedPosition { get; set; }
    }

    public class AspectRatioFitter : Behaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}
