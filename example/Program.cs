// The start: the host's part of the engine. It loads Main, runs frames, and reads typed commands
// (see README.md); after each command it shows the screen. Played sounds, opened addresses, logs,
// analytics events and saves are printed as they happen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common;
using TouchScript.Gestures;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Blank lines are skipped without running frames or reprinting the screen; end of input or
    /// "quit" ends the loop, and every other command is echoed, run, then followed by the screen.
    /// </summary>
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Host.Start();
        Console.Write(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            if (line.Trim() == "quit") break;
            Console.WriteLine("> " + line.Trim());
            Host.Do(line.Trim());
            Console.Write(Host.Screen());
        }
    }
}

public static class Host
{
    /// <summary>Simulated seconds that run after each command, enough for a click, a scene load or a fade.</summary>
    public const float Settle = 0.5f;

    /// <summary>
    /// Name of the last scene built through the SceneBuilder hook; Screen prints it as the heading,
    /// and it stays null until a scene is built.
    /// </summary>
    private static string _scene;

    public static void Start()
    {
        // The hook is set before LoadScene, so loading Main already goes through it and records
        // the scene's name.
        Engine.SceneBuilder = scene =>
        {
            _scene = scene;
            Scenes.Build(scene);
        };
        // Prints "saved" for each save; the subscription is never disposed and lasts for the whole
        // run.
        PlayerDataStore.SaveObservable.Subscribe(_ => Console.WriteLine("saved"));
        SceneManager.LoadScene("Main");
        // Runs Settle seconds so the first scene's Awake, Start and opening fades have run before
        // the first screen is printed.
        Engine.Run(Settle);
    }

    public static void Do(string command)
    {
        // The verb is the text before the first space and the rest is trimmed, so "drag Deck/Water
        // 0 -100" gives "drag" and "Deck/Water 0 -100".
        var verb = command.Split(' ')[0];
        var rest = command.Substring(verb.Length).Trim();
        try
        {
            switch (verb)
            {
                case "click":
                    var button = Find<Button>(rest);
                    // A disabled button only prints a message, but the settle run at the end still
                    // happens.
                    if (!button.interactable) Console.WriteLine("disabled: " + rest);
                    else button.onClick.Invoke();
                    break;
                case "press":
                    // Find picks the nearest object up the tree with a handler, and every handler
                    // of that kind on that one object is called, each with a fresh
                    // PointerEventData.
                    foreach (var h in Handlers<IPointerDownHandler>(rest)) h.OnPointerDown(new PointerEventData());
                    break;
                case "release":
                    foreach (var h in Handlers<IPointerUpHandler>(rest)) h.OnPointerUp(new PointerEventData());
                    break;
                case "tap":
                    var gesture = Find<MetaGesture>(rest);
                    var at = Center(gesture);
                    gesture.Begin(at);
                    gesture.End(at);
                    break;
                case "drag":
                    var words = rest.Split(' ');
                    // The last two words are the offset and the rest is joined back into the path,
                    // so the path may hold spaces. With "Card A 0 -100", the touch moves to
                    // from+(0,-25), (0,-50), (0,-75) and (0,-100), then ends at from+(0,-100).
                    var moved = Find<MetaGesture>(string.Join(" ", words.Take(words.Length - 2)));
                    var from = Center(moved);
                    var by = new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1]));
                    moved.Begin(from);
                    for (var i = 1; i <= 4; i++) moved.Move(from + by * (i / 4f));
                    moved.End(from + by);
                    break;
                case "type":
                    var split = rest.IndexOf(' ');
                    // Only the first word is the field's path, so it cannot hold spaces; without
                    // further text the field is set to an empty string.
                    Find<InputField>(split < 0 ? rest : rest.Substring(0, split)).text = split < 0 ? "" : rest.Substring(split + 1);
                    break;
                case "key":
                    // Only "escape" maps to a key; any other name presses KeyCode.None.
                    Engine.PressKey(rest.ToLowerInvariant() == "escape" ? KeyCode.Escape : KeyCode.None);
                    break;
                case "wait":
                    Engine.Run(Number(rest));
                    // Returning here skips the extra Settle, so only the asked-for seconds run.
                    return;
                default:
                    Console.WriteLine("unknown command: " + verb + " (click, press, release, tap, drag, type, key, wait, quit)");
                    return;
            }
        }
        catch (ArgumentException e)
        {
            // Lookup failures from Find and Resolve arrive here; the message is printed and no
            // frames run.
            Console.WriteLine(e.Message);
            return;
        }
        catch (Exception e)
        {
            // Any other exception is logged and the settle frames still run, so one failing
            // handler doesn't end the session.
            Debug.LogException(e);
        }
        Engine.Run(Settle);
    }

    /// <summary>
    /// Parsed with the invariant culture, so "0.5" reads the same whatever the machine's locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// The cast requires a UI object; its rectangle's centre in screen space is where taps and
    /// drags start.
    /// </summary>
    private static Vector2 Center(Component component) => ((RectTransform)component.transform).GetScreenSpaceCenter();

    /// <summary>
    /// An object named by a path of names or shown texts ("Deck/Water"), then the nearest component
    /// of that kind on it or above it, as the event system hands a press up to its parents.
    /// </summary>
    private static T Find<T>(string path) where T : class
    {
        var found = Resolve(path);
        for (var t = found.transform; t != null; t = t.parent)
        {
            var component = t.gameObject.GetComponent<T>();
            if (component != null) return component;
        }
        // Do catches this and prints it.
        throw new ArgumentException("nothing to " + typeof(T).Name + " on: " + path);
    }

    /// <summary>
    /// The cast holds because the found T is a component; all T components on that same object are
    /// returned, not those on its parents.
    /// </summary>
    private static IEnumerable<T> Handlers<T>(string path) where T : class =>
        ((Component)(object)Find<T>(path)).gameObject.GetComponents<T>();

    private static GameObject Resolve(string path)
    {
        // The first part may name any visible object at any depth; each later part searches the
        // visible descendants of the previous match.
        var scope = Visible(Roots()).ToList();
        GameObject found = null;
        foreach (var part in path.Split('/'))
        {
            // A name match wins over a shown-text match, and within each the first in depth-first
            // order is taken.
            found = scope.FirstOrDefault(g => g.name == part) ?? scope.FirstOrDefault(g => Shows(g) == part)
                ?? throw new ArgumentException("no such object: " + path);
            // A shown text stands for the thing that shows it: its nearest button or card.
            if (found.name != part)
                for (var t = found.transform; t != null; t = t.parent)
                    if (Pressable(t.gameObject))
                    {
                        found = t.gameObject;
                        break;
                    }
            scope = Visible(Children(found)).ToList();
        }
        return found;
    }

    /// <summary>
    /// Active objects with no parent, in the engine's order.
    /// </summary>
    private static IEnumerable<GameObject> Roots() => Engine.All.Where(g => g.transform.parent == null && g.activeInHierarchy);

    /// <summary>
    /// Copied to a list so the children are read once, as they stand now.
    /// </summary>
    private static IEnumerable<GameObject> Children(GameObject go) => go.transform.Cast<Transform>().Select(t => t.gameObject).ToList();

    /// <summary>Active, and neither faded out nor scaled to nothing.</summary>
    private static bool Shown(GameObject go) =>
        go.activeInHierarchy && go.transform.localScale.x != 0 && (go.GetComponent<CanvasGroup>()?.alpha ?? 1) > 0;

    /// <summary>
    /// Depth first, each object before its children; a hidden object hides its whole subtree.
    /// </summary>
    private static IEnumerable<GameObject> Visible(IEnumerable<GameObject> roots) =>
        roots.Where(Shown).SelectMany(go => new[] { go }.Concat(Visible(Children(go))));

    private static string Shows(GameObject go) => go.GetComponent<Text>()?.text;

    /// <summary>
    /// A button or a gesture both count as something to press.
    /// </summary>
    private static bool Pressable(GameObject go) => go.GetComponent<Button>() != null || go.GetComponent<MetaGesture>() != null;

    /// <summary>The visible objects with what they show, grouped under the canvas's parts; a blank line ends it.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder("== " + _scene + " ==\n");
        // A canvas root is replaced by its children, so each part of the canvas gets its own
        // heading line.
        foreach (var part in Roots().SelectMany(r => r.GetComponent<Canvas>() != null ? Children(r) : new[] { r }).Where(Shown))
        {
            var lines = new StringBuilder();
            Describe(part, 1, lines, Pressable(part));
            var own = Label(part);
            // A part is printed only when it has a label of its own or something beneath it to
            // describe.
            if (lines.Length > 0 || own.Length > 0) screen.Append(part.name + own + "\n" + lines);
        }
        return screen.Append('\n').ToString();
    }

    /// <summary>Inside a button or card only the buttons are listed, since its texts are on its own line.</summary>
    private static void Describe(GameObject parent, int depth, StringBuilder lines, bool inPressable)
    {
        // A grid places its children in sibling order; others stand top to bottom, then left to right.
        var children = Children(parent).Where(Shown);
        if (parent.GetComponent<GridLayoutGroup>() == null)
            children = children.OrderBy(g => -Math.Round(g.transform.position.y)).ThenBy(g => Math.Round(g.transform.position.x));
        foreach (var go in children)
        {
            // Inside a button or card only nested pressables get a line.
            var label = Pressable(go) || !inPressable ? Label(go) : "";
            if (label.Length > 0) lines.Append(new string(' ', depth * 2) + go.name + label + "\n");
            // An unlabelled object doesn't add indentation, so its children stand at its own
            // depth.
            Describe(go, label.Length > 0 ? depth + 1 : depth, lines, inPressable || Pressable(go));
        }
    }

    private static IEnumerable<string> Texts(GameObject go) =>
        new[] { Shows(go) }.Concat(Children(go).Where(c => Shown(c) && !Pressable(c)).SelectMany(Texts));

    /// <summary>What an object shows: its text (a button or card shows the texts inside it), state and colour.</summary>
    private static string Label(GameObject go)
    {
        var parts = new List<string>();
        // Null and empty texts are dropped and newlines become " / ": texts "Play" and "Now\nFree"
        // give "Play Now / Free".
        var text = string.Join(" ", (Pressable(go) ? Texts(go) : new[] { Shows(go) }).Where(t => !string.IsNullOrEmpty(t)));
        if (text.Length > 0) parts.Add("\"" + text.Replace("\n", " / ") + "\"");
        var button = go.GetComponent<Button>();
        if (button != null) parts.Add(button.interactable ? "[button]" : "[button, disabled]");
        var field = go.GetComponent<InputField>();
        if (field != null) parts.Add("[field \"" + field.text + "\"]");
        var slider = go.GetComponent<Slider>();
        // Two decimals in the invariant culture: 0.5 prints as "0.50".
        if (slider != null) parts.Add(string.Create(CultureInfo.InvariantCulture, $"[slider {slider.value:0.00}]"));
        var image = go.GetComponent<Image>();
        // A fill is shown only when the image is partly filled.
        if (image != null && image.fillAmount < 1) parts.Add(string.Create(CultureInfo.InvariantCulture, $"[fill {image.fillAmount:0.00}]"));
        var colour = image == null ? null : ColourName(image.color);
        if (colour != null) parts.Add("(" + colour + ")");
        var picture = go.GetComponent<RawImage>()?.texture;
        if (picture != null) parts.Add($"[picture {picture.width}x{picture.height}]");
        // Any nonzero z rotation is reported as shaking.
        if (go.transform.localEulerAngles.z != 0) parts.Add("(shaking)");
        // The leading space lets the label follow the object's name directly.
        return parts.Count == 0 ? "" : " " + string.Join(" ", parts);
    }

    private static string ColourName(Color c)
    {
        var named = new Dictionary<string, Color>
        {
            ["theme"] = AppConfig.ThemeColor, ["orange"] = AppConfig.OrangeColor, ["green"] = AppConfig.GreenColor,
            ["red"] = AppConfig.RedColor, ["gray"] = Color.gray,
        };
        // Colours match when the red, green and blue differences sum below 0.01, ignoring alpha;
        // the first match in listed order wins, and with none the default pair gives a null key
        // and no colour is shown.
        return named.FirstOrDefault(n => Math.Abs(n.Value.r - c.r) + Math.Abs(n.Value.g - c.g) + Math.Abs(n.Value.b - c.b) < 0.01f).Key;
    }
}
