// Stand-in for the Unity engine (UnityEngine): objects, game objects and components with the
// engine's rules for null after destroy, activation and the Awake/OnEnable/Start/OnDestroy messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent in this stub never adds the required component,
        /// unlike Unity, which adds it along with the component that names it.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class Object
    {
        public string name { get; set; } = "";
        internal bool IsDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.IsDestroyed;
            var bNull = b is null || b.IsDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsDestroyed;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj) => Engine.DestroyLater(obj);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.KeptOnLoad = true;
        }

        /// <summary>A prefab loaded from Resources is built anew from its layout.</summary>
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go && go.Prefab != null) return Engine.Build(go.Prefab);
            // Any other object throws here, unlike Unity, whose Instantiate clones any object,
            // including scene game objects and components.
            throw new NotSupportedException("only prefabs from Resources are instantiated");
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static Object FindObjectOfType(Type type) =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).FirstOrDefault(type.IsInstanceOfType);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool KeptOnLoad, WasActive;
        internal Func<GameObject> Prefab;
        private bool _activeSelf = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every game object gets a RectTransform here, unlike Unity, where a new GameObject
            // gets a plain Transform.
            Components.Add(new RectTransform { gameObject = this });
            Engine.Objects.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        /// <summary>A prefab from Resources: not in the scene, built anew by Instantiate.</summary>
        internal GameObject(string name, Func<GameObject> prefab)
        {
            this.name = name;
            Prefab = prefab;
            Components.Add(new RectTransform { gameObject = this });
        }

        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            // Serialized strings start empty, as Unity deserializes them.
            if (component is MonoBehaviour)
                foreach (var f in JsonUtility.SerializedFields(type).Where(f => f.FieldType == typeof(string) && f.GetValue(component) == null))
                    f.SetValue(component, "");
            Components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)Components.FirstOrDefault(c => c is T);
        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();

        /// <summary>An active object by name.</summary>
        public static GameObject Find(string name) =>
            Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal bool Awoken, Started, EnabledCalled;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class Coroutine
    {
        internal readonly IEnumerator Routine;
        internal readonly MonoBehaviour Owner;
        internal bool AtEndOfFrame;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { Owner = owner; Routine = routine; }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        private MethodInfo Message(string message)
        {
            var key = (GetType(), message);
            if (Messages.TryGetValue(key, out var method)) return method;
            for (var t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return Messages[key] = method;
        }

        internal bool Has(string message) => Message(message) != null;

        /// <summary>Calls a message method such as Awake, found on the class or its bases.</summary>
        internal void Send(string message)
        {
            var method = Message(message);
            if (method == null) return;
            try { method.Invoke(this, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        /// <summary>Runs the routine at once up to its first yield, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.Coroutines.RemoveAll(c => c.Routine == routine);
    }
}
