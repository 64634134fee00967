using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's commands, one a line (a line starting with # is skipped); frames of 0.02 s. NAME is
/// a GameObject name, NAME:N the N-th active match counting from 1; for tap, drag and scroll "X,Y"
/// gives a point in screen pixels instead. "scroll NAME DELTA" turns the mouse wheel over NAME,
/// "hold NAME SECONDS" presses in place that long, "flick NAME NAME" drags and lets go while still
/// moving, and "screen WIDTH HEIGHT" resizes the window.
/// </summary>
public static class Commands
{
    public const float FrameTime = 0.02f;
    private const int DragFrames = 20;

    /// <summary>
    /// Runs one command line and returns false when the program should end.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }

        Console.WriteLine("> " + line.Trim());
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string[] args = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "scene":
                SceneManager.LoadScene(rest);
                Frames(1);
                break;
            case "wait":
                Frames(FramesFor(rest));
                break;
            case "tap":
                Tap(rest);
                break;
            case "drag":
                Drag(args[0], args[1]);
                break;
            case "flick":
                Drag(args[0], args[1], true);
                break;
            case "hold":
                Hold(args[0], FramesFor(args[1]));
                break;
            case "screen":
                Screen.SetResolution(int.Parse(args[0]), int.Parse(args[1]), false);
                Frames(1);
                break;
            case "scroll":
                Input.SimulateMouse(Point(args[0]), false);
                Input.SimulateScroll(new Vector2(0, float.Parse(args[1], CultureInfo.InvariantCulture)));
                Frames(1);
                break;
            case "key":
                Input.SimulateKey(Enum.Parse<KeyCode>(rest, true));
                Frames(2);
                break;
            case "type":
                Type(args[0], args.Length > 1 ? args[1] : "");
                break;
            case "focus":
                EngineLoop.SetFocus(bool.Parse(rest));
                Frames(1);
                break;
            case "show":
                Show(rest);
                break;
            case "list":
                List();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }

        return !Application.QuitRequested;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.QuitRequested; i++)
        {
            EngineLoop.Frame(FrameTime);
        }
    }

    private static int FramesFor(string seconds)
    {
        return (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / FrameTime);
    }

    public static GameObject Find(string spec, bool activeOnly = true)
    {
        string name = spec;
        int wanted = 1;
        int colon = spec.LastIndexOf(':');
        if (colon > 0 && int.TryParse(spec.Substring(colon + 1), out int index))
        {
            name = spec.Substring(0, colon);
            wanted = index;
        }

        int count = 0;
        foreach (GameObject go in SceneKit.Hierarchy())
        {
            if (go.name == name && (!activeOnly || go.activeInHierarchy) && ++count == wanted)
            {
                return go;
            }
        }

        return null;
    }

    private static GameObject FindOrSay(string spec)
    {
        GameObject go = Find(spec);
        if (go == null)
        {
            Console.WriteLine("not found: " + spec);
        }
        return go;
    }

    private static bool IsPoint(string spec)
    {
        string[] xy = spec.Split(',');
        return xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _);
    }

    private static Vector3 Point(string spec)
    {
        if (IsPoint(spec))
        {
            string[] xy = spec.Split(',');
            return new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }
        GameObject go = FindOrSay(spec);
        return go == null ? Vector3.zero : SceneKit.ScreenPos(go);
    }

    /// <summary>
    /// The components the event system would call on this object (a uGUI Button is a click handler).
    /// </summary>
    private static List<MonoBehaviour> PointerTargets(GameObject go)
    {
        List<MonoBehaviour> targets = new List<MonoBehaviour>();
        foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (behaviour.gameObject == go && (behaviour is IPointerClickHandler || behaviour is IPointerDownHandler || behaviour is IDragHandler))
            {
                targets.Add(behaviour);
            }
        }
        return targets;
    }

    /// <summary>
    /// Objects with pointer handlers get them called as the event system would, exceptions logged;
    /// anything else, or a point, gets a mouse press and release at its screen position.
    /// </summary>
    private static void Tap(string spec)
    {
        GameObject go = IsPoint(spec) ? null : FindOrSay(spec);
        if (go == null && !IsPoint(spec))
        {
            return;
        }

        Vector3 position = Point(spec);
        List<MonoBehaviour> targets = go == null ? new List<MonoBehaviour>() : PointerTargets(go);
        if (targets.Count > 0)
        {
            PointerEventData data = new PointerEventData { position = position };
            foreach (MonoBehaviour target in targets)
            {
                Raise(() => (target as IPointerDownHandler)?.OnPointerDown(data));
                Raise(() => (target as IPointerClickHandler)?.OnPointerClick(data));
            }
            Frames(1);
            return;
        }

        Input.SimulateMouse(position, true);
        Frames(1);
        Input.SimulateMouse(position, false);
        Frames(1);
    }

    private static void Raise(Action handler)
    {
        try
        {
            handler();
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    /// <summary>
    /// A mouse press kept in place for the given frames, then released.
    /// </summary>
    private static void Hold(string spec, int frames)
    {
        Vector3 position = Point(spec);
        Input.SimulateMouse(position, true);
        Frames(frames);
        Input.SimulateMouse(position, false);
        Frames(1);
    }

    /// <summary>
    /// Press on the first point, move to the second over 0.4 s, release there; a flick lets go on
    /// the step that reaches the second point, while still moving.
    /// </summary>
    private static void Drag(string from, string to, bool flick = false)
    {
        Vector3 start = Point(from);
        Vector3 end = Point(to);
        GameObject source = Find(from);
        List<MonoBehaviour> targets = source == null ? new List<MonoBehaviour>() : PointerTargets(source);
        PointerEventData data = new PointerEventData { position = start };

        Input.SimulateMouse(start, true);
        Frames(1);
        foreach (MonoBehaviour target in targets)
        {
            Raise(() => (target as IPointerDownHandler)?.OnPointerDown(data));
        }

        for (int i = 1; i <= (flick ? DragFrames - 1 : DragFrames); i++)
        {
            Vector3 position = Vector3.Lerp(start, end, i / (float)DragFrames);
            data.delta = (Vector2)(position - (Vector3)data.position);
            data.position = position;
            Input.SimulateMouse(position, true);
            Frames(1);
            foreach (MonoBehaviour target in targets)
            {
                Raise(() => (target as IDragHandler)?.OnDrag(data));
            }
        }

        Input.SimulateMouse(end, false);
        Frames(1);
    }

    private static void Type(string spec, string text)
    {
        GameObject go = FindOrSay(spec);
        if (go != null)
        {
            go.GetComponent<TMP_InputField>().text = text;
        }
    }

    private static void Show(string spec)
    {
        GameObject go = Find(spec) ?? Find(spec, false);
        if (go == null)
        {
            Console.WriteLine("not found: " + spec);
            return;
        }

        Vector3 world = go.transform.position;
        Console.WriteLine(go.name + (go.activeInHierarchy ? " active" : " inactive") + " at " + Format(SceneKit.ScreenPos(go))
            + " world (" + Mathf.RoundToInt(world.x) + ", " + Mathf.RoundToInt(world.y) + ", " + Mathf.RoundToInt(world.z) + ")" + Looks(go));
        foreach (AudioSource source in go.GetComponentsInChildren<AudioSource>(true))
        {
            Console.WriteLine("  " + source.name + " " + (source.isPlaying ? "playing " : "silent ") + (source.clip == null ? "" : source.clip.name)
                + " volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture));
        }
        foreach (UnityEngine.UI.Slider slider in go.GetComponentsInChildren<UnityEngine.UI.Slider>(true))
        {
            Console.WriteLine("  " + slider.name + " value " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        }
        foreach (TMP_Text text in go.GetComponentsInChildren<TMP_Text>(true))
        {
            Console.WriteLine("  " + text.name + (text.gameObject.activeInHierarchy ? "" : " (inactive)") + ": " + text.text.Replace("\n", "\\n"));
        }
    }

    /// <summary>
    /// What shows a view helper at work: the sprite drawn (placeholders differ by size), a scale
    /// other than 1, a UI box's size, and the engine's time scale when it is not 1.
    /// </summary>
    private static string Looks(GameObject go)
    {
        string looks = "";
        UnityEngine.Sprite sprite = go.GetComponent<SpriteRenderer>()?.sprite ?? go.GetComponent<UnityEngine.UI.Image>()?.sprite;
        if (sprite != null)
        {
            looks += " sprite " + sprite.rect.width + "x" + sprite.rect.height;
        }
        Vector3 scale = go.transform.localScale;
        if (scale != Vector3.one)
        {
            looks += string.Format(CultureInfo.InvariantCulture, " scale ({0:0.##}, {1:0.##}, {2:0.##})", scale.x, scale.y, scale.z);
        }
        RectTransform rect = go.GetComponent<RectTransform>();
        if (rect != null)
        {
            looks += string.Format(CultureInfo.InvariantCulture, " size {0:0.#}x{1:0.#}", rect.sizeDelta.x, rect.sizeDelta.y);
        }
        if (Time.timeScale != 1)
        {
            looks += " time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture);
        }
        return looks;
    }

    private static void List()
    {
        foreach (GameObject go in SceneKit.Hierarchy())
        {
            if (go.activeInHierarchy)
            {
                int depth = 0;
                for (Transform t = go.transform.parent; t != null; t = t.parent)
                {
                    depth++;
                }
                Console.WriteLine(new string(' ', depth * 2) + go.name + " " + Format(SceneKit.ScreenPos(go)));
            }
        }
    }

    private static string Format(Vector3 screen)
    {
        return "(" + Mathf.RoundToInt(screen.x) + ", " + Mathf.RoundToInt(screen.y) + ")";
    }
}
