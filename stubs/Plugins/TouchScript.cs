// Stand-in for TouchScript: MetaGesture raises TouchBegan, TouchMoved and TouchEnded with the
// touch's screen position; the host's tap and drag call Begin, Move and End.
using System;
using UnityEngine;

namespace TouchScript
{
    public class Touch
    {
        public Vector2 Position { get; internal set; }
    }
}

namespace TouchScript.Gestures
{
    public class MetaGestureEventArgs : EventArgs
    {
        public MetaGestureEventArgs(Touch touch) { Touch = touch; }
        public Touch Touch { get; }
    }

    public class MetaGesture : MonoBehaviour
    {
        public event EventHandler<MetaGestureEventArgs> TouchBegan;
        public event EventHandler<MetaGestureEventArgs> TouchMoved;
        public event EventHandler<MetaGestureEventArgs> TouchEnded;

        public void Begin(Vector2 position) => TouchBegan?.Invoke(this, Args(position));
        public void Move(Vector2 position) => TouchMoved?.Invoke(this, Args(position));
        public void End(Vector2 position) => TouchEnded?.Invoke(this, Args(position));

        private static MetaGestureEventArgs Args(Vector2 position) => new MetaGestureEventArgs(new Touch { Position = position });
    }
}
