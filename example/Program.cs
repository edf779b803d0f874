/*
 * Drives the game from the console. Boot registers the two scene builders, loads scene 0 and steps
 * frames until the title screen shows; Main then reads command lines from standard input, echoing
 * each and printing its output. Run maps each command to taps, button clicks, pointer events,
 * back, pause or frame waits through Host. Capture swaps Host.Print for a buffer so each call's
 * printed lines come back as a string, and show prints UI paths that Find accepts again.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Runs the game as Unity would: builds the scenes, runs frames and turns command lines into input.
public static class Runner
{
    public static string BootOutput = "";
    /// <summary>
    /// The buffer of the innermost Capture; it is restored afterwards, so captures can nest.
    /// </summary>
    static StringBuilder output;
    static readonly Vector3 UIPoint = new Vector3(960, 540, 0);

    public static void Boot()
    {
        // Invariant culture makes printed and parsed numbers use '.' decimals.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Reset();
        BootOutput = Capture(() =>
        {
            Host.RegisterScene(0, EntryScene.Build);
            Host.RegisterScene(1, MainScene.Build);
            SceneManager.LoadScene(0);
            // Runs at most 1800 frames, stopping early once the title is visible or a quit is
            // requested.
            for (int i = 0; i < 1800 && !TitleUp() && !Host.QuitRequested; i++) Step();
            if (!TitleUp()) Say("error: the title screen did not show");
            Frames(2);
        });
    }

    static bool TitleUp() => WorldManager.instance != null && CanvasManager.instance != null
        && CanvasManager.instance.homeTitleUI != null && CanvasManager.instance.homeTitleUI.gameObject.activeInHierarchy;

    // Runs one command line and returns what it printed.
    public static string Exec(string line) => Capture(() =>
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // rest rejoins the arguments with single spaces, so runs of spaces in a path collapse.
        // Exceptions from a command are printed rather than thrown.
        try { Run(words[0], words.Skip(1).ToArray(), string.Join(" ", words.Skip(1))); }
        catch (Exception e) { Say($"error: {e.GetType().Name}: {e.Message}"); }
    });

    static void Run(string cmd, string[] a, string rest)
    {
        GameObject go;
        switch (cmd)
        {
            // Seconds times 60, rounded: "wait 0.5" runs 30 frames, and "wait 0" still runs one
            // because Frames never runs fewer.
            case "wait": Frames((int)Math.Round(float.Parse(a[0], CultureInfo.InvariantCulture) * 60)); break;
            case "tap":
                var cam = Camera.main;
                if (cam == null) { Say("error: no main camera"); break; }
                Host.Tap(cam.WorldToScreenPoint(new Vector3(Num(a[0]), Num(a[1]), 0)), false);
                Step();
                break;
            case "click":
                if ((go = Find(rest)) == null) break;
                var button = go.GetComponent<Button>();
                if (button == null || !button.interactable) { Say($"error: no usable button at {rest}"); break; }
                // The tap is reported at a fixed UI point, then the button's onClick runs
                // directly, then one frame.
                Host.Tap(UIPoint, true);
                button.onClick.Invoke();
                Step();
                break;
            case "hold":
            case "release":
                if ((go = Find(rest)) == null) break;
                var data = new PointerEventData(EventSystem.current);
                var downs = go.GetComponents<IPointerDownHandler>();
                var ups = go.GetComponents<IPointerUpHandler>();
                if (cmd == "hold") foreach (var h in downs) h.OnPointerDown(data);
                else foreach (var h in ups) h.OnPointerUp(data);
                // The frame still runs even when no handler was found.
                if ((cmd == "hold" ? downs.Length : ups.Length) == 0) Say($"error: nothing to {cmd} at {rest}");
                Step();
                break;
            case "back": Host.Back(); Step(); break;
            // Pausing runs no frame; resume runs one.
            case "pause": Host.Pause(true); break;
            case "resume": Host.Pause(false); Step(); break;
            case "show": Show(); break;
            // Nothing runs here; Main stops reading after a quit line.
            case "quit": break;
            default: Say($"error: unknown command {cmd}"); break;
        }
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // A UI object by names from the canvas down; name[n] is the nth (from 0) active match; a name that
    // is no child of the previous object is looked for among all its descendants.
    static GameObject Find(string path)
    {
        if (CanvasManager.instance == null) { Say("error: no canvas"); return null; }
        Transform cur = CanvasManager.instance.transform;
        foreach (var seg in path.Split('/'))
        {
            // "pages[2]" gives name "pages" and n = 2; a segment without brackets gives n = 0, the
            // first match.
            var m = Regex.Match(seg.Trim(), @"^(.*?)(?:\[(\d+)\])?$");
            string name = m.Groups[1].Value;
            int n = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
            var found = Builder.Children(cur).Where(c => c.gameObject.activeSelf && c.name == name).ToList();
            // Direct children count only when they are active themselves; the fallback searches
            // all descendants that are active in the hierarchy.
            if (found.Count == 0)
                found = Builder.Descendants(cur).Where(c => c.gameObject.activeInHierarchy && c.name == name).ToList();
            if (n >= found.Count) { Say($"error: no active {seg} in {path}"); return null; }
            cur = found[n];
        }
        return cur.gameObject;
    }

    static void Show()
    {
        var canvas = CanvasManager.instance;
        if (canvas != null) foreach (var t in Builder.Children(canvas.transform)) ShowUI(t, "");
        var player = WorldManager.instance != null ? WorldManager.instance.Player : null;
        if (player != null)
        {
            // Read by reflection from a private field; it prints empty when the field is absent.
            var hungry = typeof(Player).GetField("hungry", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(player);
            string item = player.GetItemId();
            Say($"player {Pos(player.transform)} life {player.Life:0.#} hunger {hungry:0.#} item {(string.IsNullOrEmpty(item) ? "-" : item)}");
        }
        foreach (var root in Host.Roots())
        {
            if (canvas != null && root == canvas.gameObject) continue;
            // Lists every active object on a non-canvas root whose tag is neither Untagged nor
            // Player.
            foreach (var t in new[] { root.transform }.Concat(Builder.Descendants(root.transform)))
                if (t.gameObject.activeInHierarchy && t.tag != null && t.tag != "Untagged" && t.tag != "Player")
                    Say($"world {t.tag} {t.name} {Pos(t)}");
        }
    }

    static void ShowUI(Transform t, string path)
    {
        if (!t.gameObject.activeSelf) return;
        var same = Builder.Children(t.parent).Where(s => s.gameObject.activeSelf && s.name == t.name).ToList();
        // Indexes among active same-named siblings, the same rule Find uses for direct children,
        // so a printed path can be passed back to click.
        string p = path + (same.Count > 1 ? $"{t.name}[{same.IndexOf(t)}]" : t.name);
        string d = Describe(t.gameObject);
        // Printed when it has something to describe, has no children, or is a top-level canvas
        // child.
        if (d != "" || t.childCount == 0 || path == "") Say(p + d);
        foreach (var c in Builder.Children(t)) ShowUI(c, p + "/");
    }

    static string Describe(GameObject g)
    {
        string s = "";
        var button = g.GetComponent<Button>();
        if (button != null) s += button.interactable ? " [button]" : " [button off]";
        var text = g.GetComponent<Text>();
        if (text != null) s += $" \"{text.text?.Replace("\n", "\\n")}\"";
        var slider = g.GetComponent<Slider>();
        if (slider != null) s += $" slider {slider.value:0.##}";
        var image = g.GetComponent<Image>();
        if (image != null && image.sprite != null) s += " sprite " + image.sprite.name;
        if (g.transform is RectTransform r && r.anchoredPosition.sqrMagnitude > 0) s += $" at ({r.anchoredPosition.x:0}, {r.anchoredPosition.y:0})";
        return s;
    }

    /// <summary>
    /// Adding 0 turns a rounded -0 into 0, so -0.001 prints as 0 rather than -0.
    /// </summary>
    static string Pos(Transform t) => $"({Math.Round(t.position.x, 2) + 0:0.##}, {Math.Round(t.position.y, 2) + 0:0.##})";

    static void Say(string line) => Host.Print(line);

    static void Frames(int n)
    {
        for (int i = 0; i < Math.Max(1, n) && !Host.QuitRequested; i++) Step();
    }

    static void Step()
    {
        // A failing frame is printed, and the run continues with the next one.
        try { Host.Frame(); }
        catch (Exception e) { Say($"error: {e.GetType().Name}: {e.Message}"); }
    }

    static string Capture(Action action)
    {
        var old = Host.Print;
        var outer = output;
        output = new StringBuilder();
        Host.Print = s => output.AppendLine(s);
        // finally restores the previous printer and buffer even when action throws.
        try { action(); return output.ToString(); }
        finally { Host.Print = old; output = outer; }
    }

    static void Main()
    {
        // UTF-8 output, so non-ASCII UI text prints correctly.
        Console.OutputEncoding = Encoding.UTF8;
        Boot();
        Console.Write(BootOutput);
        string line;
        // Ends at the end of input or once the game asks to quit.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Exec(line));
            if (line.Trim() == "quit") break;
        }
    }
}
