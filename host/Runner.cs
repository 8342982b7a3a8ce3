using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TheNextFlow.UnityPlugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the scene as the engine's player would: frames of 1/45 s, and the typed commands of
/// README.md (press, wait, drag, back, dialog, show, quit).
/// </summary>
public class Runner
{
    public const float FrameTime = 1f / 45f;

    public bool Ended { get; private set; }

    public Runner()
    {
        Application.quitHandler = () => Ended = true;
    }

    public void Frame()
    {
        Engine.Step(FrameTime);
    }

    public void Wait(float seconds)
    {
        for (float t = 0f; t < seconds - 1e-4f && !Ended; t += FrameTime) Frame();
    }

    /// <summary>Runs one command line; returns what it printed, if anything.</summary>
    public void Execute(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        switch (words[0])
        {
            case "press": Press(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null); Frame(); break;
            case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "drag": Drag(words[1], words.Skip(2).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray()); break;
            case "back": Input.PressKey(KeyCode.Escape); Frame(); break;
            case "dialog": MobileNativePopups.Answer(words[1] == "yes"); Frame(); break;
            case "show": foreach (string s in Show()) Console.WriteLine(s); break;
            case "quit": Application.Quit(); Ended = true; break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    /// <summary>Every Text active in the hierarchy, "path: text".</summary>
    public List<string> Show()
    {
        var lines = new List<string>();
        foreach (GameObject go in Engine.Objects())
        {
            if (!go.activeInHierarchy) continue;
            Text text = go.GetComponent<Text>();
            if (text == null || !text.enabled) continue;
            lines.Add(PathOf(go.transform) + ": " + text.text);
        }
        return lines;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>The n-th object in the scene (from 0) with a component of that type name.</summary>
    public static Component Find(string spec)
    {
        string typeName = spec;
        int index = 0;
        int hash = spec.IndexOf('#');
        if (hash >= 0)
        {
            typeName = spec.Substring(0, hash);
            index = int.Parse(spec.Substring(hash + 1));
        }
        var found = new List<Component>();
        foreach (GameObject go in Engine.Objects())
            foreach (Component c in go.GetComponents())
                if (c.GetType().Name == typeName) found.Add(c);
        if (index >= found.Count) throw new ArgumentException("no " + spec + " in the scene");
        return found[index];
    }

    void Press(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        Component c = Find(target.Substring(0, dot));
        string methodName = target.Substring(dot + 1);
        MethodInfo method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(m => m.Name == methodName && m.GetParameters().Length <= 1)
            .OrderBy(m => (arg == null) == (m.GetParameters().Length == 0) ? 0 : 1).FirstOrDefault();
        if (method == null) throw new ArgumentException("no handler " + target);
        ParameterInfo[] ps = method.GetParameters();
        object[] args = ps.Length == 0 ? null : new[] { Argument(ps[0].ParameterType, arg) };
        method.Invoke(c, args);
    }

    static object Argument(Type type, string arg)
    {
        if (type == typeof(PointerEventData)) return new PointerEventData();
        if (type.IsEnum) return Enum.Parse(type, arg);
        if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(bool)) return bool.Parse(arg);
        return arg;
    }

    /// <summary>Presses at (x0, y0), drags in steps to (x1, y1) and lets go.</summary>
    void Drag(string target, float[] p)
    {
        Component c = Find(target);
        var start = new Vector2(p[0], p[1]);
        var end = new Vector2(p[2], p[3]);
        var e = new PointerEventData { position = start };
        foreach (Component h in c.gameObject.GetComponents()) (h as IPointerDownHandler)?.OnPointerDown(e);
        foreach (Component h in c.gameObject.GetComponents()) (h as IBeginDragHandler)?.OnBeginDrag(e);
        Frame();
        const int steps = 10;
        for (int i = 1; i <= steps; i++)
        {
            e = new PointerEventData { position = Vector2.Lerp(start, end, (float)i / steps) };
            foreach (Component h in c.gameObject.GetComponents()) (h as IDragHandler)?.OnDrag(e);
            Frame();
        }
        foreach (Component h in c.gameObject.GetComponents()) (h as IEndDragHandler)?.OnEndDrag(e);
        foreach (Component h in c.gameObject.GetComponents()) (h as IPointerUpHandler)?.OnPointerUp(e);
        Frame();
    }
}
