// The device: turns typed commands into touches, keys and NGUI clicks, steps frames of 1/30 s, and
// prints what the screen would show.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Device
{
    public const float Frame = 1 / 30f;
    /// <summary>Close enough for TouchInterface to take two fingers for a pan, not a zoom.</summary>
    private const float PanSpread = 40;
    private readonly TextWriter _out;

    public Device(TextWriter output)
    {
        _out = output;
    }

    public void Run(string line)
    {
        var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        Func<int, float> f = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait": Wait(f(1)); break;
            case "tap": Tap(f(1), f(2)); break;
            case "drag": Drag(f(1), f(2), f(3), f(4)); break;
            case "hold": Hold(f(1), f(2), f(3)); break;
            case "pinch": Pinch(f(1), f(2), f(3), f(4)); break;
            case "pan": Pan(f(1), f(2), f(3), f(4)); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            case "press": Press(w[1]); break;
            case "scroll": Scroll(w[1], f(2)); break;
            case "load": Application.LoadLevel(w[1]); Step(); break;
            case "screen": _out.Write(Screen()); break;
            default: _out.WriteLine("unknown command: " + line); break;
        }
    }

    public void Step(params Touch[] touches)
    {
        Input.SetTouches(touches);
        Host.Step(Frame);
    }

    public void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Step();
    }

    private static Touch Finger(Vector2 position, Vector2 last, TouchPhase phase)
    {
        return new Touch { position = position, deltaPosition = position - last, phase = phase };
    }

    public void Tap(float x, float y)
    {
        var p = new Vector2(x, y);
        Step(Finger(p, p, TouchPhase.Began));
        Step(Finger(p, p, TouchPhase.Ended));
        Step();
    }

    public void Drag(float x1, float y1, float x2, float y2)
    {
        Vector2 from = new Vector2(x1, y1), to = new Vector2(x2, y2), last = from;
        Step(Finger(from, from, TouchPhase.Began));
        for (int i = 1; i <= 10; i++)
        {
            var p = (Vector2)Vector3.Lerp(from, to, i / 10f);
            Step(Finger(p, last, TouchPhase.Moved));
            last = p;
        }
        Step(Finger(to, to, TouchPhase.Ended));
        Step();
    }

    public void Hold(float x, float y, float seconds)
    {
        var p = new Vector2(x, y);
        Step(Finger(p, p, TouchPhase.Began));
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Step(Finger(p, p, TouchPhase.Stationary));
        Step(Finger(p, p, TouchPhase.Ended));
        Step();
    }

    /// <summary>Two fingers about (x, y), their distance going from -> to.</summary>
    public void Pinch(float x, float y, float from, float to)
    {
        TwoFingers(new Vector2(x, y), new Vector2(x, y), from, to);
    }

    /// <summary>Two fingers PanSpread pixels apart moving together from (x1, y1) to (x2, y2).</summary>
    public void Pan(float x1, float y1, float x2, float y2)
    {
        TwoFingers(new Vector2(x1, y1), new Vector2(x2, y2), PanSpread, PanSpread);
    }

    /// <summary>Two fingers side by side, their centre going c1 -> c2 and their distance from -> to.</summary>
    private void TwoFingers(Vector2 c1, Vector2 c2, float from, float to)
    {
        Vector2 lastA = c1 - new Vector2(from / 2, 0), lastB = c1 + new Vector2(from / 2, 0);
        Step(Finger(lastA, lastA, TouchPhase.Began), Finger(lastB, lastB, TouchPhase.Began));
        for (int i = 1; i <= 10; i++)
        {
            float d = from + (to - from) * i / 10f;
            var c = (Vector2)Vector3.Lerp(c1, c2, i / 10f);
            Vector2 a = c - new Vector2(d / 2, 0), b = c + new Vector2(d / 2, 0);
            Step(Finger(a, lastA, TouchPhase.Moved), Finger(b, lastB, TouchPhase.Moved));
            lastA = a;
            lastB = b;
        }
        Step(Finger(lastA, lastA, TouchPhase.Ended), Finger(lastB, lastB, TouchPhase.Ended));
        Step();
    }

    public void Key(KeyCode key)
    {
        Input.PressKey(key);
        Step();
    }

    private static T Find<T>(string name) where T : Component
    {
        return Host.LiveObjects.Where(go => go.name == name && go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>Clicks an active NGUI button by its object name.</summary>
    public void Press(string name)
    {
        Step();
        var button = Find<UIButton>(name);
        if (button == null) _out.WriteLine("no active button " + name);
        else button.OnClick();
        Step();
    }

    /// <summary>Drags an NGUI event trigger by dy pixels over five frames, then lets go.</summary>
    public void Scroll(string name, float dy)
    {
        var trigger = Find<UIEventTrigger>(name);
        if (trigger == null)
        {
            _out.WriteLine("no active trigger " + name);
            return;
        }
        for (int i = 0; i < 5; i++)
        {
            trigger.OnDrag(new Vector2(0, dy / 5));
            Step();
        }
        trigger.OnDragEnd();
        Step();
    }

    public string Screen()
    {
        var s = new StringWriter();
        s.WriteLine("scene {0}, time scale {1}", Application.loadedLevelName, Time.timeScale);
        var cam = Camera.main;
        if (cam != null)
        {
            float unit = cam.orthographicSize * 2 / UnityEngine.Screen.height;
            var sprites = Host.LiveObjects.Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponent<SpriteRenderer>())
                .Where(r => r != null && r.enabled && r.sprite != null)
                .Select(r => new { r, p = cam.WorldToScreenPoint(r.transform.position) })
                .Where(e => e.p.x >= 0 && e.p.x <= UnityEngine.Screen.width && e.p.y >= 0 && e.p.y <= UnityEngine.Screen.height)
                .Select(e => string.Format(CultureInfo.InvariantCulture, "{0} '{1}' at ({2:F0}, {3:F0}) size {4:F0} alpha {5:F2}",
                    e.r.name.Replace("(Clone)", ""), e.r.sprite.name, e.p.x, e.p.y,
                    e.r.sprite.bounds.size.x * e.r.transform.lossyScale.x / unit, e.r.color.a));
            foreach (var g in sprites.GroupBy(l => l))
                s.WriteLine("  {0}{1}", g.Count() > 1 ? g.Count() + " x " : "", g.Key);
        }
        foreach (var b in Host.LiveObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<UIButton>()).Where(b => b != null))
            s.WriteLine("  button {0}{1}{2}", b.name, b.normalSprite != null ? " '" + b.normalSprite + "'" : "", b.defaultColor.Equals(Color.white) ? "" : " (dimmed)");
        foreach (var t in Host.LiveObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<GUIText>()).Where(t => t != null && t.enabled))
        {
            var c = t.material.color;
            s.WriteLine(string.Format(CultureInfo.InvariantCulture, "  text '{0}'{1}", t.text,
                c.Equals(Color.white) ? "" : string.Format(CultureInfo.InvariantCulture, " colour ({0:F2}, {1:F2}, {2:F2})", c.r, c.g, c.b)));
        }
        if (Localization.language != null) s.WriteLine("  language " + Localization.language);
        foreach (var d in GUI.Drawn) s.WriteLine("  gui " + d);
        WriteEvents(s);
        return s.ToString();
    }

    /// <summary>Writes the sounds, music, URLs and quits recorded since the last call, and forgets them.</summary>
    public static void WriteEvents(TextWriter s)
    {
        foreach (var e in Host.Events) s.WriteLine("  " + e);
        Host.Events.Clear();
    }
}
