// Stand-in for the Unity engine (UnityEngine): the frame loop that the host runs, with Time,
// Input, Debug and the scene manager. One frame: Start for new components, Update, coroutines
// after a frame, the Updated hook (UniRx and DOTween stand-ins), end-of-frame coroutines, pending
// destroys, then a pending scene load, which the host builds by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Simulated seconds per frame.</summary>
        public const float FrameStep = 1f / 30f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> PendingDestroys = new List<Object>();
        private static readonly HashSet<KeyCode> NextKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        private static int _building;
        private static string _pendingScene;

        /// <summary>The host builds the scene of the given name.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Runs each frame after Update and the coroutines; frame-driven libraries hook here.</summary>
        public static event Action Updated;

        public static int FrameCount { get; private set; }

        /// <summary>Every live object, roots and children, in creation order.</summary>
        public static IReadOnlyList<GameObject> All => Objects;

        public static void PressKey(KeyCode key) => NextKeys.Add(key);

        public static void Frame()
        {
            FrameCount++;
            Keys.Clear();
            Keys.UnionWith(NextKeys);
            NextKeys.Clear();

            foreach (var b in Behaviours())
            {
                if (!b.Awoken || b.Started || b.IsDestroyed || !b.isActiveAndEnabled) continue;
                b.Started = true;
                Safely(() => b.Send("Start"));
            }
            // What is enabled during this Update has its first Update in the next frame.
            foreach (var b in Behaviours().Where(b => b.Started && b.isActiveAndEnabled && b.Has("Update")).ToList())
                if (!b.IsDestroyed && b.isActiveAndEnabled) Safely(() => b.Send("Update"));
            foreach (var c in Coroutines.Where(c => !c.AtEndOfFrame).ToList()) Step(c);
            foreach (var hook in Updated?.GetInvocationList() ?? Array.Empty<Delegate>()) Safely((Action)hook);
            foreach (var c in Coroutines.Where(c => c.AtEndOfFrame).ToList()) Step(c);

            foreach (var obj in PendingDestroys.ToList()) DestroyNow(obj);
            PendingDestroys.Clear();
            if (_pendingScene != null)
            {
                var scene = _pendingScene;
                _pendingScene = null;
                foreach (var go in Objects.Where(g => g.transform.parent == null && !g.KeptOnLoad).ToList()) DestroyNow(go);
                Build(() => { SceneBuilder?.Invoke(scene); return null; });
            }
        }

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            for (var i = 0; i < Mathf.RoundToInt(seconds / FrameStep); i++) Frame();
        }

        internal static void LoadScene(string name) => _pendingScene = name;

        private static List<MonoBehaviour> Behaviours() =>
            Objects.SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList();

        /// <summary>An exception in a script is printed and the frame goes on, as in Unity.</summary>
        public static void Safely(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>
        /// Builds objects with Awake held back, then wakes them all, as a scene or prefab loads.
        /// </summary>
        internal static GameObject Build(Func<GameObject> builder)
        {
            var first = Objects.Count;
            GameObject root;
            _building++;
            try { root = builder(); }
            finally { _building--; }
            if (_building > 0) return root;
            foreach (var go in Objects.Skip(first).ToList())
                if (!go.IsDestroyed && go.activeInHierarchy) Wake(go);
            return root;
        }

        internal static void Added(Component component)
        {
            if (_building == 0 && component.gameObject.activeInHierarchy) Wake(component);
        }

        private static void Wake(GameObject go)
        {
            foreach (var c in go.Components.ToList())
                if (!c.IsDestroyed && go.activeInHierarchy) Wake(c);
        }

        private static void Wake(Component c)
        {
            c.gameObject.WasActive = true;
            if (!c.Awoken)
            {
                c.Awoken = true;
                if (c is MonoBehaviour awake) Safely(() => awake.Send("Awake"));
            }
            if (c.EnabledCalled || c.IsDestroyed || !c.gameObject.activeInHierarchy) return;
            if (c is Behaviour b && !b.enabled) return;
            c.EnabledCalled = true;
            if (c is MonoBehaviour mb) Safely(() => mb.Send("OnEnable"));
        }

        private static void Disable(Component c)
        {
            if (!c.EnabledCalled) return;
            c.EnabledCalled = false;
            if (c is MonoBehaviour mb) Safely(() => mb.Send("OnDisable"));
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (_building > 0) return;
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                if (nowActive && t.gameObject.activeInHierarchy) Wake(t.gameObject);
                else if (!nowActive) t.gameObject.Components.ToList().ForEach(Disable);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy || _building > 0) return;
            if (b.enabled) Wake(b);
            else Disable(b);
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj != null && !PendingDestroys.Contains(obj)) PendingDestroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                foreach (var g in all) g.Components.ForEach(Disable);
                // As in Unity, OnDestroy reaches the objects that have been active.
                foreach (var mb in all.Where(g => g.WasActive).SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList())
                    Safely(() => mb.Send("OnDestroy"));
                go.transform.parent?.Children.Remove(go.transform);
                foreach (var g in all)
                {
                    g.IsDestroyed = true;
                    g.Components.ForEach(c => c.IsDestroyed = true);
                    Objects.Remove(g);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                Disable(c);
                if (c.gameObject.WasActive && c is MonoBehaviour mb) Safely(() => mb.Send("OnDestroy"));
                c.gameObject.Components.Remove(c);
                c.IsDestroyed = true;
            }
            Coroutines.RemoveAll(r => r.Owner.IsDestroyed);
        }

        internal static void Step(Coroutine c)
        {
            if (c.Owner.IsDestroyed || !c.Owner.gameObject.activeInHierarchy)
            {
                Coroutines.Remove(c);
                return;
            }
            var more = false;
            Safely(() => more = c.Routine.MoveNext());
            if (!more) Coroutines.Remove(c);
            else c.AtEndOfFrame = c.Routine.Current is WaitForEndOfFrame;
        }
    }

    public static class Time
    {
        public static float time => Engine.FrameCount * Engine.FrameStep;
        public static float deltaTime => Engine.FrameStep;
        public static int frameCount => Engine.FrameCount;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>True in the frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.Keys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);

        public static void LogException(Exception e) =>
            Console.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame every object not kept on load goes and the host builds the scene.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
