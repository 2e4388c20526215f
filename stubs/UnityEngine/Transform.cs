// Stand-in for the Unity engine (UnityEngine): transforms. World position is the parent's world
// position plus the local one; scale and rotation don't enter positions. Every transform is a
// RectTransform whose rect is centred on its position.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => Children.Count;

        /// <summary>Keeps the world position, as Unity does by default.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            var wasActive = gameObject.activeInHierarchy;
            _parent?.Children.Remove(this);
            _parent = newParent;
            newParent?.Children.Add(this);
            if (worldPositionStays) position = world;
            if (wasActive != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !wasActive);
        }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => Children[index];
        /// <summary>
        /// A root gives 0 here, and SetSiblingIndex leaves it where it is, unlike Unity, which
        /// orders root transforms among the scene's roots.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.Children.Remove(this);
            _parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public new T GetComponentInChildren<T>() =>
            SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy)
                .Select(t => t.gameObject.GetComponent<T>()).FirstOrDefault(c => c != null);

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in Children.ToList())
            foreach (var t in child.SelfAndDescendants()) yield return t;
        }

        /// <summary>By index over the live list, as Unity does, so removing while iterating skips.</summary>
        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < childCount; i++) yield return GetChild(i);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>Bottom left, top left, top right, bottom right, in world space.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            var p = position;
            var half = new Vector3(sizeDelta.x / 2, sizeDelta.y / 2);
            corners[0] = new Vector3(p.x - half.x, p.y - half.y, p.z);
            corners[1] = new Vector3(p.x - half.x, p.y + half.y, p.z);
            corners[2] = new Vector3(p.x + half.x, p.y + half.y, p.z);
            corners[3] = new Vector3(p.x + half.x, p.y - half.y, p.z);
        }
    }
}
