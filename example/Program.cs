// The example host's console: reads the player's input as commands, one a line, and prints what happens
// (the engine's reports: Debug.Log lines, scene loads, sounds, Android calls, URLs, a quit).
// `Commands` is public so that tests drive the host exactly as a user does.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument the prefs live in example.prefs in the working directory. The path is
        // made absolute so the file stays the same whatever the game does later.
        Console.Write(Commands.Start(Path.GetFullPath(args.Length > 0 ? args[0] : "example.prefs")));
        string line;
        // Quit is checked before the next read, so a quit reported by the game stops the loop
        // without waiting for another line.
        while (!Commands.Quit && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are skipped and not echoed, so a script file
            // can carry notes.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            Console.Write(Commands.Run(line));
        }
        PlayerPrefs.Save(); // the player writes the prefs when the app closes
    }
}

public static class Commands
{
    /// <summary>
    /// Everything a command prints, whether from Print, the engine's reports or show, collects here
    /// until Take drains it.
    /// </summary>
    static readonly StringBuilder output = new StringBuilder();
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;
    public static bool Quit;

    // A fresh engine with the game's first scene loaded (prefs from/to prefsFile); returns what it printed.
    public static string Start(string prefsFile)
    {
        output.Clear();
        // Cleared so that a second Start, as tests do, begins with a running app.
        Quit = false;
        Scenes.Boot(prefsFile, Print);
        EngineHost.Run(0.1f); // the loading scene's Start loads the main menu, whose scripts start and settle
        return Take();
    }

    static void Print(string line)
    {
        output.AppendLine(line);
        if (line == "quit") Quit = true; // Application.Quit: the app has ended
    }

    static string Take()
    {
        string s = output.ToString();
        output.Clear();
        return s;
    }

    public static string Run(string line)
    {
        // Only spaces separate words, and runs of them count as one. Arguments joined back from
        // words therefore hold single spaces.
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            Do(w);
        }
        catch (TargetInvocationException e) // the game's method threw: the engine logs it
        {
            // MethodInfo.Invoke wraps what the game's method threw. The inner exception is the one
            // the game raised.
            Print("exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
        catch (Exception e) // the command was wrong
        {
            // A missing argument shows here as IndexOutOfRangeException and a bad number as
            // FormatException.
            Print("error: " + e.GetType().Name + ": " + e.Message);
        }
        return Take();
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same on every machine.
    /// </summary>
    static float F(string s) { return float.Parse(s, inv); }

    static void Do(string[] w)
    {
        switch (w[0])
        {
            case "wait": EngineHost.Run(F(w[1])); break;
            // The argument is the rest of the line. The frame after the call lets the game react
            // before the output is taken.
            case "call": Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); EngineHost.Step(); break;
            case "tap": TapAt(new Vector2(F(w[1]), F(w[2]))); break;
            case "tapobject": TapObject(string.Join(" ", w.Skip(1))); break;
            case "drag": Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), w.Length > 5 ? F(w[5]) : 0f); break;
            case "pinch": Pinch(F(w[1]), w.Length > 2 ? F(w[2]) : 0f); break;
            // Key names match KeyCode members in any case: "escape" is KeyCode.Escape.
            case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); EngineHost.Step(); EngineHost.Step(); break;
            case "native":
                // GameObject.Find sees only active objects, so a native message cannot reach an
                // inactive one.
                GameObject target = GameObject.Find(w[1]);
                if (target == null) throw new ArgumentException("no active object " + w[1]);
                // With no words after the method the message carries an empty string, not null.
                target.SendMessage(w[2], string.Join(" ", w.Skip(3)));
                EngineHost.Step();
                break;
            case "show": // show [PATH [DEPTH]] (a path may hold spaces: "Main Camera")
                int depth;
                // The last word is a depth only when a path comes before it. "show 3" looks for an
                // object named 3 at full depth 99.
                if (w.Length > 2 && int.TryParse(w[w.Length - 1], out depth)) w = w.Take(w.Length - 1).ToArray();
                else depth = 99;
                Show(w.Length > 1 ? string.Join(" ", w.Skip(1)) : null, depth);
                break;
            case "prefs":
                // The file is printed as saved, so a change shows only after PlayerPrefs.Save has
                // run. Nothing is printed before the first save.
                if (File.Exists(EngineHost.prefsFile)) output.Append(File.ReadAllText(EngineHost.prefsFile));
                EngineHost.Step();
                break;
            case "quit": Quit = true; break;
            default: throw new ArgumentException("unknown command " + w[0] + " (wait call tap tapobject drag pinch key native show prefs quit)");
        }
    }

    // call TYPE METHOD [ARG]: what a button wired in the editor does.
    static void Call(string typeName, string method, string arg)
    {
        // A full type name is looked up in the game's assembly, the one that holds
        // GlobalVariables.
        Type type = typeof(GlobalVariables).Assembly.GetType(typeName);
        if (type == null) throw new ArgumentException("no script " + typeName);
        // FindObjectOfType sees only active scripts. The fallback also finds one on an inactive
        // object.
        MonoBehaviour script = UnityEngine.Object.FindObjectOfType(type) as MonoBehaviour;
        if (script == null) script = Scenes.All().Select(g => Scenes.Get(g, type) as MonoBehaviour).FirstOrDefault(c => c != null);
        if (script == null) throw new ArgumentException("no live " + typeName);
        // Only the count of parameters is matched: zero without an argument, one with it. Of
        // several such overloads the first listed is used.
        MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1)).FirstOrDefault();
        if (m == null) throw new ArgumentException("no method " + typeName + "." + method + (arg == null ? "()" : "(arg)"));
        object[] args = arg == null ? new object[0] : new[] { Arg(m.GetParameters()[0].ParameterType, arg) };
        object result = m.Invoke(m.IsStatic ? null : script, args);
        // Calling an iterator method runs none of its body. Starting it on the script runs it
        // frame by frame.
        if (result is IEnumerator routine) script.StartCoroutine(routine);
    }

    static object Arg(Type t, string s)
    {
        if (t == typeof(int)) return int.Parse(s, inv);
        if (t == typeof(float)) return F(s);
        // bool.Parse accepts "true" and "false" in any case.
        if (t == typeof(bool)) return bool.Parse(s);
        if (t == typeof(string)) return s;
        // Any other parameter type names an object by path.
        GameObject go = Scenes.FindAny(s);
        // A missing object is an error only for engine object types. Other types go on to enum or
        // Convert.
        if (go == null && typeof(UnityEngine.Object).IsAssignableFrom(t)) throw new ArgumentException("no object " + s);
        if (t == typeof(GameObject)) return go;
        if (t == typeof(Transform)) return go.transform;
        // Null when the object has no component of that type.
        if (typeof(Component).IsAssignableFrom(t)) return Scenes.Get(go, t);
        // Enum names match in any case. Anything else is converted with invariant culture.
        return t.IsEnum ? Enum.Parse(t, s, true) : Convert.ChangeType(s, t, inv);
    }

    static void TapAt(Vector2 p)
    {
        EngineHost.Tap(p);
        EngineHost.Step();
        EngineHost.Step();
        EngineHost.Step();
    }

    // Where an object is on screen: a point of its enabled collider where it is the topmost one hit
    // (scene objects through the main camera; objects under a screen-space canvas are in pixels already).
    static void TapObject(string name)
    {
        GameObject go = Scenes.FindAny(name);
        if (go == null) throw new ArgumentException("no object " + name);
        // The first enabled collider at the object or below it, depth first, on an object active
        // in the hierarchy.
        BoxCollider2D box = Scenes.Below(go).Select(g => g.GetComponent<BoxCollider2D>()).FirstOrDefault(b => b != null && b.enabled && b.gameObject.activeInHierarchy);
        // Without such a collider the tap goes to the object's own position.
        Vector3 world = go.transform.position;
        if (box != null)
        {
            Bounds b = box.bounds;
            // If no grid point finds the collider on top, the tap still goes to its centre.
            world = b.center;
            for (int i = -1; i < 25; i++) // the centre first, then a grid over the collider
            {
                // The grid is 5 x 5 at 10, 30, 50, 70 and 90 percent of each side. For example i =
                // 7 is column 7 % 5 = 2, at 50 percent of the width, and row 7 / 5 = 1, at 30
                // percent of the height.
                Vector3 p = i < 0 ? b.center : new Vector3(b.min.x + (b.max.x - b.min.x) * (0.1f + 0.2f * (i % 5)), b.min.y + (b.max.y - b.min.y) * (0.1f + 0.2f * (i / 5)), 0);
                // A zero direction returns the colliders under the point. The first hit is taken
                // as the one a tap reaches.
                RaycastHit2D[] hits = Physics2D.RaycastAll(p, Vector2.zero);
                if (hits.Length > 0 && hits[0].transform == box.transform)
                {
                    world = p;
                    break;
                }
            }
        }
        Vector2 screen = OnScreen(go, world);
        // The printed point is rounded to whole pixels. The tap itself uses the exact point.
        Print("tap " + screen.x.ToString("0", inv) + " " + screen.y.ToString("0", inv));
        TapAt(screen);
    }

    // The screen point of a world point: under a screen-space canvas it is one already, else the main camera's view.
    static Vector2 OnScreen(GameObject go, Vector3 world)
    {
        // Any ancestor named "Canvas" counts as the screen-space canvas, whose positions are
        // pixels already.
        if (Scenes.Ancestors(go).Any(g => g.name == "Canvas")) return world;
        Camera cam = Camera.main;
        Vector3 v = cam.WorldToViewportPoint(world);
        Rect r = cam.rect;
        // Viewport to pixels through the camera's rect. With a full rect, v = (0.5, 0.5) on 1920 x
        // 1080 gives (960, 540).
        return new Vector2((r.x + v.x * r.width) * Screen.width, (r.y + v.y * r.height) * Screen.height);
    }

    // One finger from a to b over half a second (then held for `hold` seconds), released.
    static void Drag(Vector2 a, Vector2 b, float hold)
    {
        const int n = 30;
        Vector2 last = a;
        // The first frame is a touch-down at a with no delta.
        EngineHost.SetTouches(new Touch { fingerId = 0, position = a, phase = TouchPhase.Began });
        EngineHost.Step();
        for (int i = 1; i <= n; i++)
        {
            Vector2 p = Vector2.Lerp(a, b, i / (float)n);
            // Each move is (b - a) / 30 from the last one, and deltaPosition carries that step.
            EngineHost.SetTouches(new Touch { fingerId = 0, position = p, deltaPosition = p - last, phase = TouchPhase.Moved });
            EngineHost.Step();
            last = p;
        }
        // The hold is counted in frames of Time.deltaTime. A hold of 0 sends no Stationary frame.
        for (float t = 0; t < hold; t += Time.deltaTime)
        {
            EngineHost.SetTouches(new Touch { fingerId = 0, position = b, phase = TouchPhase.Stationary });
            EngineHost.Step();
        }
        EngineHost.SetTouches(new Touch { fingerId = 0, position = b, phase = TouchPhase.Ended });
        // A second frame after Ended lets what reacts to the release run.
        EngineHost.Step();
        EngineHost.Step();
    }

    // Two fingers about the screen's centre, their distance times factor over half a second (>1 zooms in),
    // then held still for `hold` seconds.
    static void Pinch(float factor, float hold)
    {
        const int n = 30;
        Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // Each finger starts a sixth of the screen height from the centre. On a 1080-pixel screen
        // that is 180, so the fingers are 360 apart; factor 2 ends them 720 apart.
        float d0 = Screen.height / 6f, last = d0;
        Touch T(int id, float d, float delta, TouchPhase ph)
        {
            // Finger 0 goes left and finger 1 right, so a growing d moves both outward.
            Vector2 dir = id == 0 ? Vector2.left : Vector2.right;
            return new Touch { fingerId = id, position = c + dir * d, deltaPosition = dir * delta, phase = ph };
        }
        EngineHost.SetTouches(T(0, d0, 0, TouchPhase.Began), T(1, d0, 0, TouchPhase.Began));
        EngineHost.Step();
        for (int i = 1; i <= n; i++)
        {
            float d = d0 * Mathf.Lerp(1, factor, i / (float)n);
            // Both fingers get the same change d - last along their own direction: positive apart,
            // negative together.
            EngineHost.SetTouches(T(0, d, d - last, TouchPhase.Moved), T(1, d, d - last, TouchPhase.Moved));
            EngineHost.Step();
            last = d;
        }
        for (float t = 0; t < hold; t += Time.deltaTime)
        {
            EngineHost.SetTouches(T(0, last, 0, TouchPhase.Stationary), T(1, last, 0, TouchPhase.Stationary));
            EngineHost.Step();
        }
        EngineHost.SetTouches(T(0, last, 0, TouchPhase.Ended), T(1, last, 0, TouchPhase.Ended));
        EngineHost.Step();
        EngineHost.Step();
    }

    // show [PATH [DEPTH]]: the tree below PATH (every root without one): name, off, text, fill, animator state.
    static void Show(string path, int depth)
    {
        if (path == null)
        {
            // Roots are shown at depth 0: one line each, with a child count in braces.
            foreach (GameObject r in EngineHost.RootObjects()) Line(r, 0, 0);
        }
        else
        {
            GameObject go = Scenes.FindAny(path);
            if (go == null) throw new ArgumentException("no object " + path);
            Line(go, 0, depth);
        }
        EngineHost.Step();
    }

    static void Line(GameObject go, int indent, int depth)
    {
        // Two spaces of indent per level.
        StringBuilder s = new StringBuilder(new string(' ', indent * 2)).Append(go.name);
        string info = Info(go);
        // a plain active object with one child shares the child's line: "Header/TextWorld "World 1""
        while (info.Length == 0 && go.activeSelf && go.transform.childCount == 1)
        {
            go = go.transform.GetChild(0).gameObject;
            s.Append('/').Append(go.name);
            info = Info(go);
        }
        // "(off)" reflects the object's own active flag, not an inactive parent.
        if (!go.activeSelf) s.Append(" (off)");
        s.Append(info);
        int n = go.transform.childCount;
        // An inactive object is opened only at the top of the listing. Deeper ones show just their
        // child count, such as " {3}".
        bool open = depth > 0 && (go.activeSelf || indent == 0);
        if (n > 0 && !open) s.Append(" {").Append(n).Append('}');
        output.AppendLine(s.ToString());
        if (open)
            for (int i = 0; i < n; i++) Line(go.transform.GetChild(i).gameObject, indent + 1, depth - 1);
    }

    // What an object shows: its text, picture (sprite, fill, part of a texture, a material's offset), animation state.
    static string Info(GameObject go)
    {
        StringBuilder s = new StringBuilder();
        Text text = go.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text)) s.Append(" \"").Append(text.text).Append('"');
        Image image = go.GetComponent<Image>();
        if (image != null && image.sprite != null) s.Append(" sprite=").Append(image.sprite.name);
        // A fill is shown only when it is below 1.
        if (image != null && image.fillAmount < 1) s.Append(" fill=").Append(image.fillAmount.ToString("0.00", inv));
        RawImage raw = go.GetComponent<RawImage>();
        if (raw != null && raw.texture != null) s.Append(" uv=").Append(raw.uvRect.x.ToString("0.00", inv)).Append(',').Append(raw.uvRect.y.ToString("0.00", inv));
        MeshRenderer mesh = go.GetComponent<MeshRenderer>();
        if (mesh != null) s.Append(" offset=").Append(mesh.material.GetTextureOffset("_BumpMap").x.ToString("0.00", inv)).Append(',').Append(mesh.material.GetTextureOffset("_BumpMap").y.ToString("0.00", inv));
        if (go.layer != 0) s.Append(" layer=").Append(go.layer);
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        // on= is only for colliders a tap can find, and needs a main camera because OnScreen uses
        // Camera.main for objects outside the canvas.
        if (box != null && box.enabled && go.activeInHierarchy && Camera.main != null)
        {
            Vector2 p = OnScreen(go, box.bounds.center); // where a tap finds it
            s.Append(" on=").Append(p.x.ToString("0", inv)).Append(',').Append(p.y.ToString("0", inv));
        }
        Camera cam = go.GetComponent<Camera>();
        if (cam != null) s.Append(" size=").Append(cam.orthographicSize.ToString("0.00", inv)).Append(" at=").Append(go.transform.position.x.ToString("0.00", inv)).Append(',').Append(go.transform.position.y.ToString("0.00", inv));
        Animator animator = go.GetComponent<Animator>();
        string state = animator == null ? null : EngineHost.AnimatorState(animator);
        // Neither a missing state nor one named "Empty" is shown.
        if (!string.IsNullOrEmpty(state) && state != "Empty") s.Append(" [").Append(state).Append(']');
        return s.ToString();
    }
}
