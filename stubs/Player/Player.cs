// Stand-in for the Unity player: starts the game on the engine stand-in and carries out typed
// commands for pointer, keys and time. Program.cs reads them from standard input; tests call the
// same methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Commands become direct calls on the scripts' pointer, drag and message handlers. Reach resolves
/// a path with Find, rejects inactive, filtered or covered objects, and moves the mouse to the
/// object's centre; the event then bubbles up from that object. Down stores the object that took
/// the press in pressed, and Up throws unless a Down came first. Most commands end with
/// Engine.Frame. PlayerException and unreadable numbers or arguments become printed lines instead
/// of escaping Execute.
/// </summary>
public class Player
{
    readonly TextWriter output;
    GameObject pressed;

    /// <summary>Starts afresh: data beside the build (or dataPath), records under persistentPath, scene 0 loaded.</summary>
    public Player(string persistentPath, TextWriter output = null, string dataPath = null)
    {
        this.output = output ?? Console.Out;
        Engine.Reset();
        Application.dataPath = dataPath ?? AppContext.BaseDirectory.TrimEnd('/', '\\');
        Application.persistentDataPath = persistentPath;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    public bool Quit => Engine.QuitRequested;

    /// <summary>Carries out one command line; false once the player stops.</summary>
    public bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return !Quit;
        string rest = string.Join(" ", words.Skip(1));
        string allButLast = string.Join(" ", words.Skip(1).Take(words.Length - 2));
        try
        {
            switch (words[0])
            {
                case "wait": Wait(Number(words[1])); break;
                case "mouse":
                    if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
                        Mouse(x, Number(words[2]));
                    else
                        Mouse(rest);
                    break;
                case "click": Click(words.Length > 1 ? rest : null); break;
                case "down": Down(rest); break;
                case "up": Up(); break;
                case "enter": Enter(rest); break;
                case "exit": Exit(rest); break;
                case "drag": Drag(allButLast, Number(words[^1])); break;
                case "key": Key(words[1]); break;
                case "send": Send(allButLast, words[^1]); break;
                case "focus": Focus(words[1] == "on"); break;
                case "show": output.Write(Show(words.Length > 1 ? rest : null)); Engine.Frame(); break;
                case "quit": Engine.QuitRequested = true; break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (PlayerException e)
        {
            output.WriteLine(e.Message);
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            output.WriteLine("cannot read: " + line);
        }
        return !Quit;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public void Wait(float seconds)
    {
        // Time moves here only by running frames in this loop, with no real clock, unlike Unity's
        // player, where frames follow real time. The count is rounded with Math.Round, which
        // rounds halves to even: with a step of 0.02, waiting 0.05 gives 2.5 and so 2 frames.
        int frames = (int)Math.Round(seconds / Time.deltaTime);
        for (int i = 0; i < frames && !Quit; i++)
            Engine.Frame();
    }

    public void Mouse(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Engine.Frame();
    }

    public void Mouse(string path)
    {
        Input.mousePosition = Centre(Find(path));
        Engine.Frame();
    }

    public void Click(string path = null)
    {
        if (path == null)
        {
            Input.PressMouseButton(0);
            Engine.Frame();
            return;
        }
        GameObject target = Reach(path);
        Input.PressMouseButton(0);
        var data = Pointer();
        GameObject handler = Bubble<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        Engine.Frame();
        Bubble<IPointerUpHandler>(handler ?? target, h => h.OnPointerUp(data));
        Bubble<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        Engine.Frame();
    }

    public void Down(string path)
    {
        GameObject target = Reach(path);
        Input.PressMouseButton(0);
        var data = Pointer();
        pressed = Bubble<IPointerDownHandler>(target, h => h.OnPointerDown(data)) ?? target;
        Engine.Frame();
    }

    public void Up()
    {
        if (pressed == null)
            throw new PlayerException("nothing is pressed");
        GameObject target = pressed;
        pressed = null;
        var data = Pointer();
        Bubble<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        if (Inside(target, Input.mousePosition))
            Bubble<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        Engine.Frame();
    }

    public void Enter(string path) => Hover<IPointerEnterHandler>(Reach(path), h => h.OnPointerEnter(Pointer()));

    public void Exit(string path) => Hover<IPointerExitHandler>(Find(path), h => h.OnPointerExit(Pointer()));

    /// <summary>The object and each of its parents hear the pointer enter or leave.</summary>
    static void Hover<T>(GameObject target, Action<T> call)
    {
        Engine.RunPendingStarts();
        for (Transform t = target.transform; t != null; t = t.parent)
            foreach (T h in Handlers<T>(t.gameObject))
                call(h);
        Engine.Frame();
    }

    public void Drag(string path, float dy)
    {
        GameObject target = Reach(path);
        var data = Pointer();
        // Begin, one drag step and end all go out in this one call before a single frame runs, and
        // no button is pressed. Unity's event system instead sends drag events only while a button
        // is held and spreads them over frames.
        Bubble<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
        data.delta = new Vector2(0, dy);
        Input.mousePosition += new Vector3(0, dy, 0);
        data.position = Input.mousePosition;
        Bubble<IDragHandler>(target, h => h.OnDrag(data));
        Bubble<IEndDragHandler>(target, h => h.OnEndDrag(data));
        Engine.Frame();
    }

    public void Key(string name)
    {
        if (!Enum.TryParse(name, out KeyCode key))
            throw new PlayerException("no such key: " + name);
        Input.PressKey(key);
        Engine.Frame();
    }

    public void Send(string path, string method)
    {
        GameObject target = Find(path);
        Engine.RunPendingStarts();
        try
        {
            if (!Engine.SendMessage(target, method))
                output.WriteLine("no script on " + path + " has " + method);
        }
        catch (TargetParameterCountException)
        {
            throw new PlayerException(method + " on " + path + " takes an argument");
        }
        Engine.Frame();
    }

    public void Focus(bool on)
    {
        Engine.RunPendingStarts();
        Engine.SetFocus(on);
        Engine.Frame();
    }

    /// <summary>An object by path among the active scene's roots and the kept ones; name[n] is the n-th of that name.</summary>
    public GameObject Find(string path)
    {
        GameObject found = null;
        foreach (string part in path.Trim('/').Split('/'))
        {
            string name = part;
            int n = 0;
            int bracket = part.LastIndexOf('[');
            if (bracket > 0 && part.EndsWith("]") && int.TryParse(part.Substring(bracket + 1, part.Length - bracket - 2), out n))
                name = part.Substring(0, bracket);
            var candidates = found == null
                ? Engine.Roots()
                : Enumerable.Range(0, found.transform.childCount).Select(i => found.transform.GetChild(i).gameObject).Where(g => g);
            found = candidates.Where(g => g.name == name).Skip(n).FirstOrDefault();
            if (found == null)
                throw new PlayerException("no such object: " + path);
        }
        return found;
    }

    GameObject Reach(string path)
    {
        GameObject target = Find(path);
        if (!target.activeInHierarchy)
            throw new PlayerException(path + " is inactive");
        Input.mousePosition = Centre(target);
        Vector2 screen = Input.mousePosition;
        if (!Accepts(target, screen))
            throw new PlayerException(path + " does not take the pointer there");
        // a raycast filter drawn above the target that takes the point covers it, as a guide's cover does
        var drawn = new List<GameObject>();
        foreach (GameObject root in Engine.Roots())
            Drawn(root, drawn);
        foreach (GameObject above in drawn.Skip(drawn.IndexOf(target) + 1))
            if (!Below(above, target) && Handlers<ICanvasRaycastFilter>(above).Length > 0 && Inside(above, screen) && Accepts(above, screen))
                throw new PlayerException(path + " is covered by " + above.name);
        return target;
    }

    static bool Accepts(GameObject go, Vector2 screen)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            foreach (var filter in Handlers<ICanvasRaycastFilter>(t.gameObject))
                if (!filter.IsRaycastLocationValid(screen, Camera.main))
                    return false;
        return true;
    }

    static void Drawn(GameObject go, List<GameObject> list)
    {
        if (!go.activeInHierarchy)
            return;
        list.Add(go);
        for (int i = 0; i < go.transform.childCount; i++)
            if (go.transform.GetChild(i).gameObject)
                Drawn(go.transform.GetChild(i).gameObject, list);
    }

    static bool Below(GameObject go, GameObject ancestor)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t == ancestor.transform)
                return true;
        return false;
    }

    static Vector3 Centre(GameObject go)
    {
        Vector3 world = go.transform is RectTransform rt ? rt.TransformPoint(rt.rect.center) : go.transform.position;
        return world + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }

    static bool Inside(GameObject go, Vector3 screen)
    {
        if (!(go.transform is RectTransform rt))
            return false;
        Vector3 local = rt.InverseTransformPoint(screen - new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        return rt.rect.Contains(local);
    }

    static PointerEventData Pointer() => new PointerEventData { position = Input.mousePosition };

    static T[] Handlers<T>(GameObject go) =>
        go.GetComponents<Component>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>().ToArray();

    /// <summary>Gives the event to the first object up the hierarchy that handles it, as Unity's event system does.</summary>
    static GameObject Bubble<T>(GameObject target, Action<T> call)
    {
        Engine.RunPendingStarts();
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            T[] handlers = Handlers<T>(t.gameObject);
            if (handlers.Length == 0)
                continue;
            foreach (T h in handlers)
            {
                try { call(h); }
                catch (Exception e) { Engine.Report(e); }
            }
            return t.gameObject;
        }
        return null;
    }

    /// <summary>The active scene's name and the tree under path, or all roots.</summary>
    public string Show(string path = null)
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
        if (path != null)
            Describe(Find(path), 0, sb);
        else
            foreach (GameObject root in Engine.Roots())
                Describe(root, 0, sb);
        return sb.ToString();
    }

    static void Describe(GameObject go, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(go.name);
        if (!go.activeSelf)
            sb.Append(" [inactive]");
        sb.Append(' ').Append(go.transform.localPosition);
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Image i: sb.Append(" image=").Append(i.sprite ? i.sprite.name : "none"); Tint(i.color, sb); Vectors(i.material, sb); break;
                case SpriteRenderer s: sb.Append(" sprite=").Append(s.sprite ? s.sprite.name : "none"); Tint(s.color, sb); break;
                case Text t: sb.Append(" text=\"").Append(t.text.Replace("\n", "\\n")).Append('"'); break;
                case Slider s: sb.Append(" slider=").Append(s.value.ToString("0.00", CultureInfo.InvariantCulture)); break;
                case Toggle t: sb.Append(" toggle=").Append(t.isOn ? "on" : "off"); break;
                case Animator a:
                    sb.Append(" animator speed=").Append(a.speed.ToString(CultureInfo.InvariantCulture));
                    foreach (var p in a.Integers) sb.Append(' ').Append(p.Key).Append('=').Append(p.Value);
                    break;
                case AudioSource a: sb.Append(" audio=").Append(a.clip ? a.clip.name : "none").Append(a.isPlaying ? " playing" : "").Append(" volume=").Append(a.volume.ToString(CultureInfo.InvariantCulture)); break;
            }
        }
        sb.AppendLine();
        for (int i = 0; i < go.transform.childCount; i++)
            if (go.transform.GetChild(i).gameObject)
                Describe(go.transform.GetChild(i).gameObject, depth + 1, sb);
    }

    static void Tint(Color c, StringBuilder sb)
    {
        if (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1)
            sb.Append(' ').Append(c);
    }

    static void Vectors(Material m, StringBuilder sb)
    {
        if (m)
            foreach (var p in m.Vectors) sb.Append(' ').Append(p.Key).Append('=').Append(p.Value);
    }
}

public class PlayerException : Exception
{
    public PlayerException(string message) : base(message) { }
}
