// The player's driver, usable from tests: Start(scene) loads a scene and runs its first frame, Run(command) carries
// out one command; both return what they printed.
//
// Commands: click TEXT, type TEXT, key NAME, mouse X Y, down X Y, move X Y, up, wait SECONDS, show, quit.
// Frames: `wait S` runs S seconds of frames (30 a second); `show` runs none; every other command runs frames until
// the screen, and where its buttons, toggles and text fields are, has not changed for half a second (input queued by
// the command used up first), at most 3 s of game time.
// `click TEXT` first waits (at most 5 s) for a button or toggle whose shown text, tooltip or image name contains TEXT
// (case-insensitive; an exact text match first, then text, then tooltip or image) to be drawn in the window that
// would get the click, with the same rect two frames running (pages scale their buttons in while they open), then
// clicks its centre.
// Printed: "== SCENE ==" when a scene is loaded, sounds ("sound: NAME"), Debug.Log lines ("log: ..."), errors
// ("error: ..."), as they come; then, after each command but quit, the screen: each label, box and text field
// ({text}) drawn in the last Repaint and each button or toggle as [text] (its tooltip or image name where it has
// no text), in drawing order, then an empty line. Empty labels and boxes, and controls drawn fully transparent,
// are left out. With verbose, animation starts ("anim: ...") and warnings are printed too.
// `show` also prints, after the screen, the lines of the scene's onShow hook (set by its builder; null: none).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class Player
{
    const int FramesPerSecond = 30, SettleFrames = 15, MaxSettleFrames = 3 * FramesPerSecond, MaxClickWaitFrames = 5 * FramesPerSecond;

    public bool quit;
    public bool verbose;
    public static Func<string> onShow;
    readonly StringBuilder printed = new StringBuilder();
    string shownScene;

    public Player()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;  // same text and number format everywhere
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.output = new Sink(this);
        Engine.scenes = Scenes.Builder;
    }

    public string Start(string scene)
    {
        UnityEngine.Random.seed = 0;
        quit = Engine.quit = false;
        shownScene = null;
        Engine.LoadLevel(scene);
        NoteScene();
        Step();
        return Take();
    }

    public string Run(string command)
    {
        string line = command.Trim();
        if (line == "" || line.StartsWith("#")) return Take();
        int space = line.IndexOf(' ');
        string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        float[] xy = Numbers(rest);
        switch (verb)
        {
            case "quit": quit = true; return Take();
            case "show": break;
            case "wait":
                float seconds;
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { Print("wait: not a number: " + rest); break; }
                for (int i = 0; i < (int)Math.Round(seconds * FramesPerSecond) && !quit; i++) Step();
                break;
            case "click": Click(rest); break;
            case "type": Engine.Type(rest); Settle(); break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(rest, true, out key)) { Print("key: no such key: " + rest); break; }
                Engine.Key(key);
                Settle();
                break;
            case "mouse":
            case "down":
            case "move":
                if (xy == null) { Print(verb + ": needs X Y"); break; }
                if (verb == "mouse") Engine.Click(xy[0], xy[1]);
                else if (verb == "down") Engine.MouseDown(xy[0], xy[1]);
                else Engine.MouseMove(xy[0], xy[1]);
                Settle();
                break;
            case "up": Engine.MouseUp(); Settle(); break;
            default: Print("unknown command: " + line); break;
        }
        if (!quit) printed.Append(Screen()).Append(verb == "show" ? Extra() : "").Append('\n');
        return Take();
    }

    static string Extra()
    {
        string lines = onShow != null ? onShow() : null;
        return string.IsNullOrEmpty(lines) ? "" : lines + "\n";
    }

    static float[] Numbers(string s)
    {
        string[] parts = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float x, y;
        if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return new[] { x, y };
        return null;
    }

    // ---- frames ----
    void Step()
    {
        Engine.Frame();
        NoteScene();
        if (Engine.quit) quit = true;
    }

    void NoteScene()
    {
        if (Application.loadedLevelName == shownScene || Application.loadedLevelName == "") return;
        shownScene = Application.loadedLevelName;
        Print("== " + shownScene + " ==");
    }

    void Settle()
    {
        string last = null;
        int same = 0;
        for (int i = 0; i < MaxSettleFrames && !quit; i++)
        {
            Step();
            string now = Screen() + Controls();
            same = now == last && !Engine.inputPending && !Application.isLoadingLevel ? same + 1 : 0;
            last = now;
            if (same >= SettleFrames) return;
        }
    }

    // Pages scale their controls in as they open, blank until full size.
    static string Controls()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GUIRecord r in Engine.lastRepaint)
            if (r.kind == "Button" || r.kind == "Toggle" || r.kind == "TextField") sb.Append(r.rect).Append('\n');
        return sb.ToString();
    }

    // ---- click ----
    void Click(string text)
    {
        Rect? last = null;
        for (int i = 0; i < MaxClickWaitFrames && !quit; i++)
        {
            GUIRecord r = Find(text);
            if (r != null && last.HasValue && last.Value == r.rect)
            {
                Engine.Click(r.rect.x + r.rect.width / 2, r.rect.y + r.rect.height / 2);
                Settle();
                return;
            }
            last = r != null ? r.rect : (Rect?)null;
            Step();
        }
        Print("click: no \"" + text + "\" to click");
    }

    // The best matching button or toggle that a click at its centre would reach.
    static GUIRecord Find(string text)
    {
        GUIRecord best = null;
        int bestRank = 3;
        foreach (GUIRecord r in Engine.lastRepaint)
        {
            if ((r.kind != "Button" && r.kind != "Toggle") || r.alpha <= 0f) continue;
            Vector2 centre = new Vector2(r.rect.x + r.rect.width / 2, r.rect.y + r.rect.height / 2);
            if (Engine.InputWindow(centre) != r.window) continue;
            string shown = Clean(r.text), tip = Clean(Tooltip(r.tooltip)), image = r.image ?? "";
            int rank = string.Equals(shown, text, StringComparison.OrdinalIgnoreCase) ? 0
                : Has(shown, text) ? 1
                : Has(tip, text) || Has(image, text) ? 2 : 3;
            if (rank < bestRank) { best = r; bestRank = rank; }
        }
        return best;
    }

    static bool Has(string s, string part) { return s.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0; }

    // ---- screen ----
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GUIRecord r in Engine.lastRepaint)
        {
            string line = Show(r);
            if (line != null) sb.Append(line).Append('\n');
        }
        return sb.ToString();
    }

    static string Show(GUIRecord r)
    {
        if (r.alpha <= 0f) return null;
        string text = Clean(r.text);
        switch (r.kind)
        {
            case "Label":
            case "Box": return text == "" ? null : text;
            case "TextField": return "{" + text + "}";
            case "Button":
            case "Toggle":
                string shown = text != "" ? text : Clean(Tooltip(r.tooltip));
                if (shown == "") shown = r.image ?? "";
                return shown == "" ? null : "[" + shown + "]";
        }
        return null;
    }

    static readonly Regex TooltipRect = new Regex(@"^-Rect \S+ \S+ \S+ \S+ ?");
    static string Tooltip(string tip) { return TooltipRect.Replace(tip ?? "", ""); }
    static string Clean(string s) { return (s ?? "").Replace("\r", "").Replace("\n", " / ").Trim(); }

    // ---- output ----
    void Print(string line) { printed.Append(line).Append('\n'); }

    string Take()
    {
        string s = printed.ToString();
        printed.Clear();
        return s;
    }

    // The engine's reports: sounds, logs and errors; animation starts and warnings only when verbose.
    class Sink : TextWriter
    {
        readonly Player player;
        readonly StringBuilder partial = new StringBuilder();
        public Sink(Player player) { this.player = player; }
        public override Encoding Encoding { get { return Encoding.UTF8; } }
        public override void Write(char value)
        {
            if (value == '\n') { WriteLine(partial.ToString()); partial.Clear(); }
            else if (value != '\r') partial.Append(value);
        }
        public override void WriteLine(string line)
        {
            if (!player.verbose && (line.StartsWith("anim: ") || line.StartsWith("warning: "))) return;
            player.Print(line);
        }
    }
}
