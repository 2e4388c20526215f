// Stand-in for the Unity engine (UnityEngine): Application, Resources, JsonUtility and the Android
// bridge. The application runs as the editor, so the app takes its own editor branches; its data
// and cache folders come from APP_DATA_PATH and APP_CACHE_PATH. Resources are files under
// Resources/ beside the program: JSON, PNG, WAV, and prefab layouts (.layout, read below).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxEditor, IPhonePlayer, Android }

    public enum SystemLanguage
    {
        English, French, German, Japanese, Korean, Portuguese, Russian, Spanish,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static bool isEditor => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxEditor;
        /// <summary>
        /// Unity derives this path from the company and product names; here it is the APP_DATA_PATH
        /// folder, or picture-cards/data under the local application data folder, and the folder is
        /// created on every read.
        /// </summary>
        public static string persistentDataPath => Folder("APP_DATA_PATH", "data");
        public static string temporaryCachePath => Folder("APP_CACHE_PATH", "cache");

        /// <summary>From the process's culture (LANG), English when it names no known language.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "ko": return SystemLanguage.Korean;
                    case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "en": return SystemLanguage.English;
                    // Any language code not listed here gives Unknown, Italian among them, though
                    // Unity has SystemLanguage.Italian.
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// The address is only printed to the console, whereas Unity's OpenURL hands it to the
        /// system's default handler, such as a browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open: " + url);

        private static string Folder(string setting, string name)
        {
            var path = Environment.GetEnvironmentVariable(setting);
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "picture-cards", name);
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>Null where there is no such file, as in Unity.</summary>
        public static Object Load(string path, Type type)
        {
            var file = Path.Combine(Root, path);
            var name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".layout"))
                return Layout.Prefab(name, File.ReadAllLines(file + ".layout"));
            if (File.Exists(file + ".png") && (type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)))
            {
                var texture = new Texture2D(2, 2) { name = name };
                texture.LoadImage(File.ReadAllBytes(file + ".png"));
                return type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }
            if (type.IsAssignableFrom(typeof(AudioClip)) && File.Exists(file + ".wav"))
            {
                var clip = AudioClip.FromWav(name, File.ReadAllBytes(file + ".wav"));
                clip.Origin = path;
                return clip;
            }
            // Only .json files become TextAssets in this stub, while Unity also loads .txt,
            // .bytes, .xml and other text extensions as TextAsset.
            if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".json"))
                return new TextAsset { name = name, text = File.ReadAllText(file + ".json") };
            return null;
        }
    }

    /// <summary>
    /// A prefab layout: one object a line, indented two spaces a level, "Name: Component ... key=value".
    /// Keys: size=w,h; pos=x,y; Component.field=name (the component of that type on the named object).
    /// </summary>
    internal static class Layout
    {
        internal static GameObject Prefab(string name, string[] lines) => new GameObject(name, () => Build(lines));

        private static GameObject Build(string[] lines) => Engine.Build(() =>
        {
            var stack = new List<GameObject>();
            var fields = new List<(GameObject, string, string)>();
            foreach (var line in lines.Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")))
            {
                var depth = (line.Length - line.TrimStart().Length) / 2;
                var head = line.Trim().Split(':', 2);
                var go = new GameObject(head[0].Trim());
                if (depth > 0) go.transform.SetParent(stack[depth - 1].transform, false);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                foreach (var token in head.Length > 1 ? head[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0])
                {
                    var kv = token.Split('=', 2);
                    if (kv.Length == 1) go.AddComponent(ComponentType(token));
                    else if (kv[0] == "size") ((RectTransform)go.transform).sizeDelta = Vector(kv[1]);
                    else if (kv[0] == "pos") go.transform.localPosition = Vector(kv[1]);
                    else fields.Add((go, kv[0], kv[1]));
                }
            }
            foreach (var (go, key, value) in fields)
            {
                var split = key.LastIndexOf('.');
                var component = go.GetComponent(ComponentType(key.Substring(0, split)));
                var field = component.GetType().GetField(key.Substring(split + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                field.SetValue(component, stack[0].transform.SelfAndDescendants().First(t => t.name == value).gameObject.GetComponent(field.FieldType));
            }
            return stack[0];
        });

        private static Vector2 Vector(string text)
        {
            var xy = text.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return new Vector2(xy[0], xy[1]);
        }

        /// <summary>A component type by its full name, or by its short name where that is unique.</summary>
        internal static Type ComponentType(string name)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .Where(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name)).ToList();
            return types.FirstOrDefault(t => t.FullName == name) ?? types.Single();
        }
    }

    /// <summary>Public and [SerializeField] fields, handed on to System.Text.Json.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Fields } }
        };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);

        /// <summary>The public and [SerializeField] instance fields, the base classes' too.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) yield return f;
        }

        private static void Fields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (var f in SerializedFields(info.Type))
            {
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
            var ctor = info.Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            info.CreateObject ??= ctor != null ? () => ctor.Invoke(null) : () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(info.Type);
        }
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>The Android bridge, for the compiler only: the app runs as the editor and never calls it.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => throw new NotSupportedException("no Android here");
        public T GetStatic<T>(string fieldName) => throw new NotSupportedException("no Android here");
        public void Call(string methodName, params object[] args) => throw new NotSupportedException("no Android here");
        public void CallStatic(string methodName, params object[] args) => throw new NotSupportedException("no Android here");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
